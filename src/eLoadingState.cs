public enum eLoadingState
{
    IDLE            = 0,    // nothing to do..
    LOADING         = 1,    // loading by progress bar
    FINISH_LOADING  = 2,
    /// <summary>
    /// Used as the table size, so it must stay one past the last state.
    /// </summary>
    MAX             = 3,    // for table index
}

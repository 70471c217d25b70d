/// <summary>
/// Config keys are grouped by range: language 1–3, codes 100, title sprites 200–201, font 301, MAX
/// 302.
/// </summary>
public enum eGameConfig
{
    LANGUAGE_DEFAULT    = 1,
    LANGUAGE_TYPE       = 2,
    LANGUAGE_NAME       = 3,

    LANGUAGE_CODES      = 100,

    TITLE_SPRITE_NAME   = 200,
    TITLE_EFT_SPRITE_NAME = 201,
    LANGUAGE_FONT        = 301,
    MAX                 = 302
}

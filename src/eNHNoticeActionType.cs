/// <summary>
/// NONE is -1, and NOTICE_DEFAULT and NOTICE_SERVER_CALL both equal 0.
/// </summary>
public enum eNHNoticeActionType
{
	NONE							= -1,
    NOTICE_DEFAULT,					
    NOTICE_SERVER_CALL = 0,
	NOTICE_LOCAL_CALL,	
}

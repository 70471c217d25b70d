/// <summary>
/// 번들의 설치 상태를 저장하는 객체
/// </summary>
public class BundleSaveState
{
    public string bundleName = string.Empty;
    public int version = -1;
    public long size = -1;

    /// <summary>
    /// 데이터를 초기화합니다.
    /// </summary>
    public void Initialize()
    {
        version = -1;
        size = -1;
    }

    /// <summary>
    /// 번들에 대한 정보를 저장합니다.
    /// </summary>
    public void SetBuildInfo(string name, int version, long size)
    {
        // The name is always replaced, while a version or size of -1 keeps the value already
        // stored.
        this.bundleName = name;
        if (version != -1)
            this.version = version;

        if (size != -1)
            this.size = size;
    }
}

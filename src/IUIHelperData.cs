/// <summary>
/// UI 헬퍼 정보(NHUIHelperData)를 가진 UI 컴포넌트. NHUIHelperData.FindUIHelperData 가 이 컴포넌트들 중에서 찾는다.
/// </summary>
public interface IUIHelperData
{
	NHUIHelperData data { get; }
}

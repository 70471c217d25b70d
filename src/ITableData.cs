/// <summary>
/// 테이블 데이터의 공통 인터페이스. TableDataManager 가 이름으로 테이블을 모아 관리합니다.
/// </summary>
public interface ITableData
{
	/// <summary>테이블 이름 (데이터 클래스 이름).</summary>
	string GetTableName();

	/// <summary>직렬화할 데이터 배열.</summary>
	object GetData();

	/// <summary>새 데이터로 다시 채웁니다.</summary>
	void Reimport(object dataSource);

	void DestroyInstance();
}

/*
 * Gives each data table class a lazily created singleton whose rows are imported by
 * NHGameDataImporter from the DATA_PATH files or taken from a binary snapshot, and keeps it
 * registered with TableDataManager under the data class name. The first read of Instance calls
 * Create, which stores any supplied rows in the static dataSource and then constructs Inheritor.
 * This base constructor consumes those rows or falls back to ImportAndInit, and either way runs
 * Init and registers the table. Both Reimport methods and Deserialize swap rows on the live
 * instance by unregistering, replacing Data, running Init and registering again. Every static
 * field is separate for each closed generic type, so each table keeps its own instance, paths and
 * progress callback.
 */
using System;
using UnityEngine;
using System.IO;
using System.Reflection;
using System.Collections.Generic;

/// <summary>
/// TableData<>를 이용, 특정 게임 데이터 테이블 클래스에 대한 Singleton 처리를 간단히 한다.
/// </summary>
/// <typeparam name="Inheritor">데이터 테이블을 다루는 클래스</typeparam>
/// <typeparam name="DataClass">[GameDataTable]속성이 부여된 데이터 테이블 클래스</typeparam>
public abstract class TableData<Inheritor, DataClass> : ITableData
    where Inheritor : class, new()
    where DataClass : class, new()
{
    #region TABLE_DATA_INTERFACE

    /// <summary>
    /// The simple name of DataClass is the registry key, so two data classes with the same name in
    /// different namespaces share one slot.
    /// </summary>
    string ITableData.GetTableName()
    {
        return typeof(DataClass).Name;
    }

    /// <summary>
    /// Only drops the singleton reference; Data is left as it is, and the next Instance read builds
    /// and imports a fresh table.
    /// </summary>
    void ITableData.DestroyInstance()
    {
        instance = null;
    }

    /// <summary>
    /// Takes rows that are already loaded, such as a deserialized array; a source that is not a
    /// DataClass[] leaves Data null before Init runs. Clear must come first so the old registration
    /// is removed and the registration below is not skipped as a duplicate name.
    /// </summary>
    void ITableData.Reimport(object dataSource)
    {
        Clear();
        Data = dataSource as DataClass[];
        Init();

        TableDataManager.RegisterTable(this);
    }

    #endregion // TABLE_DATA_INTERFACE

    /// <summary>
    /// 최상위 게임데이터 클래스의 정적 필드 변수명
    /// </summary>
    const string DATAPATH_FIELD_NAME = "DATA_PATH";


    /// <summary>
    /// 싱글톤 인스턴스
    /// </summary>
    static Inheritor instance;

    /// <summary>
    /// 로딩 프로그레스 델리게이트.
    /// [ fileName, header, totalFiles, fileIndex ]
    /// </summary>
	public static System.Action<string, string, int, int> onProgress;

    /// <summary>
    /// Table rows; stays null when no source yields any row.
    /// </summary>
    protected DataClass[] Data;

    /// <summary>
    /// Runs when Create calls new Inheritor(). Rows handed to Create are used as they are and
    /// dataSource is reset to null at once, so a later construction after DestroyInstance imports
    /// from files instead of reusing an old array.
    /// </summary>
    protected TableData()
    {
        if (null != dataSource)
        {
            Data = dataSource;
            dataSource = null;
            Init();

            // 테이블 등록
            TableDataManager.RegisterTable(this);
        }
        else
        {
            ImportAndInit();
        }
    }

#region STATIC

    /// <summary>
    /// Holds rows only between Create and the constructor that consumes them, because new
    /// Inheritor() cannot take arguments.
    /// </summary>
    static DataClass[] dataSource;

    /// <summary>
    /// 커스텀 게임데이터 엑셀파일 패스
    /// </summary>
    public static string customDataPath;

    /// <summary>
    /// -1 imports every DATA_PATH entry and concatenates them; any other value picks one entry by
    /// index. Reimport(int) sets it, and the value stays for later imports of this table.
    /// </summary>
    public static int dataIndex = -1;

    /// <summary>
    /// 싱글톤 인스턴스에 접근할 수 있는 static 프로퍼티
    /// </summary>
    public static Inheritor Instance
    {
        get
        {
            if (null == instance)
            {
                Create(null);
            }
            return instance;
        }
    }

    /// <summary>
    /// TableData 인스턴스의 초기화 여부
    /// </summary>
    public static bool isInitialized
    {
        get
        {
            return (null != instance);
        }
    }
#endregion

#region VIRTUAL
    public virtual object GetData()
    {
        return Data;
    }
#endregion

    protected abstract void Init();

    /// <summary>
    /// When an instance already exists, the argument is ignored and the existing singleton is
    /// returned unchanged; this is why Deserialize checks isInitialized and reimports instead.
    /// </summary>
    public static ITableData Create(DataClass[] dataSource = null)
    {
        if(null == instance)
        {
            TableData<Inheritor, DataClass>.dataSource = dataSource;
            instance = new Inheritor();
        }

        return instance as ITableData;
    }

    /// <summary>
    /// 게임데이터 엑셀파일을 임포트하고, 파싱하고, 초기화한다.
    /// </summary>
    protected virtual void ImportAndInit()
    {
        // A custom path overrides DATA_PATH entirely, dataIndex included.
        if (!string.IsNullOrEmpty(customDataPath))
        {
            Data = NHGameDataImporter.Import<DataClass>(customDataPath, onProgress);
        }
        else
        {
            object dataPath = DataPathValue;
            if (true == dataPath.GetType().IsArray)
            {
                string[] paths = dataPath as string[];

                // colmake에서 전체 임폴트인 경우.
                if(dataIndex == -1)
                {
                    List<DataClass[]> dataList = new List<DataClass[]>();
                    Array.ForEach(paths, delegate(string path) 
                    {
                        dataList.Add(NHGameDataImporter.Import<DataClass>(path, onProgress));                    
                    });

                    // Concatenates in path order and skips imports that return null or no rows.
                    // Example: three files yielding 4, 0 and 2 rows give Data of length 6, with
                    // rows 0-3 from the first file and 4-5 from the third. Array.Resize creates
                    // the array while Data is still null, and Data stays null if no file yields a
                    // row.
                    int curSize = 0;
                    dataList.ForEach(delegate (DataClass[] data) 
                    {
                        if(data == null || data.Length == 0)
                        {
                            return;
                        }

                        Array.Resize<DataClass>(ref Data, curSize + data.Length);
                        Array.Copy(data, 0, Data, curSize, data.Length);
                        curSize += data.Length;
                    });
                    dataList.Clear();
                }
                // ui툴에서 테이블 단위 임폴트인 경우.
                else
                {
                    // An index outside the DATA_PATH array throws IndexOutOfRangeException.
                    string curPath = paths[dataIndex];
                    Data = NHGameDataImporter.Import<DataClass>(curPath, onProgress);
                }
            }
            else
            {
                string path = dataPath as string;
                Data = NHGameDataImporter.Import<DataClass>(path, onProgress);
            }
        }

        // 초기화
        Init();

        // 테이블 등록
        TableDataManager.RegisterTable(this);
    }

    /// <summary>
    /// Unregisters so that the registration after the next Init is not skipped as a duplicate of
    /// this same table.
    /// </summary>
    protected virtual void Clear()
    {
        // 테이블 해제
        TableDataManager.UnregisterTable(this);

        Data = null;
    }

    /// <summary>
    /// dataIndex stays at the new value after the import, so a later Reimport() with no argument
    /// sets it back to -1 and imports all files again.
    /// </summary>
    public void Reimport(int index = -1)
    {
        Clear();
        dataIndex = index;
        ImportAndInit();
    }

#region DATACLASS

    /// <summary>
    /// DataClass must expose a static DATA_PATH field, public or not and possibly inherited, that
    /// holds a string or a string[]; without it, field is null and GetValue throws.
    /// </summary>
    protected static object DataPathValue
    {
        get
        {
            Type type = typeof(DataClass);
            FieldInfo field = type.GetField(DATAPATH_FIELD_NAME, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.FlattenHierarchy);
            object value = field.GetValue(null);
            return value;
        }
    }

    protected static string DataPath
    {
        get
        {
            object dataPath = DataPathValue;
            if (true == dataPath.GetType().IsArray)
            {
                string[] paths = dataPath as string[];
                return paths[0];
            }
            else
            {
                return dataPath as string;
            }
        }
    }

    /// <summary>
    /// Builds a placeholder instance in which every instance field that the importer does not
    /// exclude gets a default from ClearField; nested classes are handled by recursion.
    /// </summary>
    public static object CreateDataClass(System.Type classType)
    {
        object instance = Activator.CreateInstance(classType);

        FieldInfo[] fieldInfos = classType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

        if (null == fieldInfos)
            return null;

        object value = 0;
        for (int i = 0; i < fieldInfos.Length; i++)
        {
            if (NHGameDataImporter.IsNoneGameDataField(fieldInfos[i]))
                continue;

            value = ClearField(fieldInfos[i]);

            fieldInfos[i].SetValue(instance, value);
        }

        return instance;
    }

    public static object ClearField(FieldInfo fieldInfo)
    {
        System.Type fieldType = fieldInfo.FieldType;

        int[] rankSizes = null;
        NHGameDataImporter.GetFieldInfoDetail(fieldInfo, out rankSizes);

        return ClearField(fieldType, rankSizes, 0);
    }

    /// <summary>
    /// Strings become "0", classes are built by CreateDataClass, other types become boxed int 0,
    /// and arrays are sized from rankSizes[rankSizesIndex], with each element built one level
    /// deeper. Example: an int[][] field with rankSizes {2, 3} yields an outer array of 2 elements,
    /// each an int[] of 3 zeros.
    /// </summary>
    public static object ClearField(System.Type fieldType, int[] rankSizes, int rankSizesIndex)
    {
        object value = null;
        if (typeof(string) == fieldType)
        {
            value = "0";
        }
        else if (true == fieldType.IsArray)
        {
            if (null == rankSizes || 0 == rankSizes.Length)
                throw new System.ArgumentNullException("데이터 맴버 변수가 배열 타입일 경우, GameDataField 속성에 차원 정보를 추가해야합니다.");

            int rank = fieldType.GetArrayRank();
            System.Type elementType = fieldType.GetElementType();

            // An index past the end of rankSizes throws here, so rankSizes needs one entry per
            // nesting level.
            Array arr = Array.CreateInstance(elementType, rankSizes[rankSizesIndex]);

            for (int i = 0; i < rankSizes[rankSizesIndex]; i++)
            {
                object instance = ClearField(elementType, rankSizes, rankSizesIndex + 1);
                arr.SetValue(instance, i);
            }

            value = arr;
        }
        else if (true == fieldType.IsClass)
        {
            value = CreateDataClass(fieldType);
        }
        else
        {
            value = 0;
        }

        return value;
    }

    public int GetDataClassCount()
    {
        return Data.Length;
    }

    /// <summary>
    /// Out-of-range indices return null instead of throwing.
    /// </summary>
    public DataClass GetDataClass(int index)
    {
        if (index < 0 || index >= Data.Length)
            return null;

        return Data[index];
    }

#endregion // DATACLASS

#region BINARY

    /// <summary>
    /// 바이너리 데이터를 저장할 경로(에셋 패스)
    /// </summary>
    public static string binaryDataPath
    {
        // The path NHCommonUtils.GetPath derives from the first DATA_PATH entry, combined with a
        // file named after DataClass; a data class named ItemData gives ItemData.bytes.
        get
        {
            string path = string.Empty;

            object dataPath = DataPathValue;
            if (dataPath.GetType().IsArray)
            {
                string[] paths = dataPath as string[];
                path = NHCommonUtils.GetPath(paths[0]);
            }
            else
            {
                path = NHCommonUtils.GetPath(dataPath as string);
            }

            return NHCommonUtils.CombinePath(path,
                NHCommonUtils.Fmt("{0}.bytes", typeof(DataClass).Name));
        }
    }

    public static bool isBinaryFileExists
    {
        get
        {
            return File.Exists(binaryDataPath);
        }
    }

    /// <summary>
    /// With no singleton yet, Create runs first and imports from the source files, so the snapshot
    /// comes from either the live table or a fresh import.
    /// </summary>
    public static void Serialize()
    {
        string fullPath = NHAssets.AssetPathToFullPath(binaryDataPath);

        ITableData tableData = null;
        if (isInitialized)
        {
            tableData = instance as ITableData;
        }
        else
        {
            tableData = Create();
        }
        TableDataUtils.Serialize(fullPath, tableData.GetData());
    }

	/// <summary>
	/// Loads the snapshot that Serialize wrote; a result that is null, not a DataClass[], or empty
	/// leaves the current table untouched.
	/// </summary>
	public static void Deserialize()
	{
        TextAsset asset = NHAssets.Load<TextAsset>(binaryDataPath);

        DataClass[] datas = TableDataUtils.Deserialize(asset.bytes) as DataClass[];

        if(null == datas || 0 == datas.Length)
            return;

        if (isInitialized)
        {
            ITableData tableData = instance as ITableData;
            // Rows are swapped in place, so references to the existing singleton stay valid.
            tableData.Reimport(datas);
        }
        else
        {
            Create(datas); // 이 static 함수 내에서 새로운 인스턴스를 생성하므로, 이전에 생성된 인스턴스에 영향이 없음
        }
    }

#endregion // BINARY

} // TableData

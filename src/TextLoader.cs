using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public static class TextLoader
{
    public static int DefaultLanguageIndex = 0;
    private static Dictionary<int, string[]>[] Tables;
    public static string DataPath = "TextLocalization";
    public static string BundlePath = "Assets/BundleResources/GameString";
  
    public static string[] Split(string _str, char[] separator)
    {
        List<string> results = new List<string>();

        int startIndex = 0;
        bool inqoue = false;
        int j = 0;
        for (int i = 0, cntStr = _str.Length; i < cntStr; ++i)
        {
            if (_str[i] == '"')
            {
                inqoue = !inqoue;
            }

            if (inqoue)
                continue;

            // seperator 체크
            for (j = 0; j < separator.Length; ++j)
            {
                if (separator[j] == _str[i])
                {
                    if ( startIndex < i || startIndex == i) {
                         results.Add(_str.Substring(startIndex, i - startIndex));
                    }
                    startIndex = i + 1;
                }
            }		
        }

        if (0 < _str.Length - startIndex)
        {
            results.Add(_str.Substring(startIndex, _str.Length - startIndex));
        }

        return results.ToArray();
    }

    public static string[] SplitCsvLine(string line)
    {
        int startIndex = 0;
        bool inqoue = false;

        BetterList<string> results = new BetterList<string>();
		
		while(true)
		{
			if(inqoue)
			{
				if(line == null)
					return null;
				
				line = line.Replace("\\n", "\n");
				startIndex++;
			}
			else
			{
				if(line == null)
					return null;
				
				line = line.Replace("\\n", "\n");
				startIndex = 0;
			}
			
			for(int i = startIndex, cntLine = line.Length; i < cntLine; ++i)
	        {
	            char data = line[i];
	
	            if (data == ',' || data == '\t')
	            {
	                if (false == inqoue)
	                {
	                    results.Add(line.Substring(startIndex, i - startIndex));
	                    startIndex = i + 1;
	                }
	            }
	            else if (data == '\"')
	            {
	                if (inqoue == true)
	                {
	                    if(i + 1 >= cntLine)
	                    {
	                        results.Add(line.Substring(startIndex, i - startIndex).Replace("\"\"", "\""));
	                        return results.ToArray();
	                    }
	                    
	                    if (line[i + 1] != '\"')
	                    {
	                        results.Add(line.Substring(startIndex, i - startIndex));
	                        inqoue = false;
	                        
	                        if(line[i + 1] == ',' || line[i + 1] == '\t')
	                        {
	                            i++;
	                            startIndex = i + 1;
	                        }
	                    }
	                    else
	                    {
	                        ++i;
	                    }
	                }
	                else
	                {
	                    startIndex = i + 1;
	                    inqoue = true;
	                }
	            }
	        }
    
	        if (startIndex < line.Length)
	        {
	            if (true == inqoue)
	            {
					continue;
	            }
	            
				results.Add(line.Substring(startIndex, line.Length - startIndex));
	        }
	        
	        break;
		};

        return results.ToArray();
    }
	
    private static void Initialize()
    {
        string temp = GameConfig.GetFirstData(eGameConfig.LANGUAGE_DEFAULT);
        DefaultLanguageIndex = GameConfig.GetIndexFromValue(eGameConfig.LANGUAGE_TYPE, Localization.language);
        int count = 41;
        Tables = new Dictionary<int, string[]>[count];
    }

    public static void Clear()
    {
        if (Tables != null)
        {
            for (int i = 0, cntTables = Tables.Length; i < cntTables; ++i)
            {
                if (Tables[i] != null)
                {
                    Tables[i].Clear();
                }
            }
        }

        Tables = null;
    }
    
    public static bool LoadText(Files file)
    {
        if (Tables == null)
        {
            Initialize();
        }

        if (Tables[(int)file] != null)
            return true;

		string _path = string.Format("{0}/{1}.txt", BundlePath , file);
		
		TextAsset _asset = NHAssets.Load<TextAsset>(BundleType.GameString, _path);
		
		// 문자열 데이터 테이블을 관리하는 툴을 풀리소스에서 로딩하여 파일명이 변할 수 있어 에셋 포멧에대한 처리.
		if(_asset == null)
		{
			_path = string.Format("{0}/{1}", DataPath , file);
			_asset = NHAssets.Load<TextAsset>(BundleType.GameString, _path);
		}
		
		if(_asset == null)
			return false;
			
		
        int langCount = GameConfig.GetCount(eGameConfig.LANGUAGE_TYPE);
        int index = (int)file;

        MemoryStream mem = new MemoryStream(_asset.bytes);        
        using (TextReader dataReader = new StreamReader(mem, Encoding.UTF8))
        {
            string data = dataReader.ReadToEnd();
            data = data.Replace("\r", string.Empty);
            string[] rows = Split(data, new char[] {'\n'});
           
            int rowCount = rows.Length - 1;
            Tables[index] = new Dictionary<int, string[]>();
            int collumCount = langCount;
            for (int i = 0;  i < rowCount; ++i)
            {
                string[] args = SplitCsvLine(rows[i + 1]);
                if (args.Length == 0)
                    continue;
                string[] strs = new string[collumCount];
                int j;
                for (j = 0; j < collumCount; j++)
                {
                    if (args.Length <= j + 1 || string.Empty == args[j + 1])
                    {
                        strs[j] = "NONE";
                    }
                    else
                    {
                        strs[j] = args[j + 1];
                    }
                }

                int key = int.Parse(args[0]);
                Tables[index].Add(key, strs);
            }
			dataReader.Close();
			mem.Close();
            _asset = null;
        }

        return true;
    }

    public struct EnumPairs
    {
        public string EnumString;
        public int KeyValue;
    }

    public static EnumPairs[] MakeEnumData(Files FileIndex)
    {
        EnumPairs[] Return = null;
        
        string _path = string.Format("{0}/{1}", DataPath , FileIndex);
        TextAsset asset = UnityEngine.Resources.Load(_path) as TextAsset;
        MemoryStream mem = new MemoryStream(asset.bytes);
        using (TextReader dataReader = new StreamReader(mem, Encoding.UTF8))
        {
            string data = dataReader.ReadToEnd();
            data = data.Replace("\r", string.Empty);
            string[] rows = Split(data, new char[] { '\r', '\n' });

            int rowCount = rows.Length - 1;          
            Return = new EnumPairs[rowCount];
            for (int i = 0; i < rowCount; ++i)
            {
                string[] args = SplitCsvLine(rows[i + 1]);
                Return[i].EnumString = args[0];
                Return[i].KeyValue = int.Parse(args[1]);
            }
			dataReader.Close();
			mem.Close();
			asset = null;
        }
        return Return;
    }

    private static string _Get(Files file, int key)
    {
        if (false == LoadText(file))
        {
            return string.Empty;
        }
			
        if(!Tables[(int)file].ContainsKey(key))
        {
            return null;
        }

		int index = NHCommonUtils.LanguageSelectionIndex;
        return Tables[(int)file][key][index];
    }
    
    public static string Get(Files file, int key)
    {
        return _Get(file, key);
    }

    public static string Get(Files file, int key, params object[] args)
	{
        string format = _Get(file, key);
        return format == null ? null : string.Format(format, args);
    }

    public static string Get(object key)
    {
        if ( false == key.GetType().IsEnum )
        {
            return null;
        }

        Files file = ToFilesEnum(key);
        if (Files.max == file)
        {
            return null;
        }

        return _Get(file, (int)key);
    }

    public static Files ToFilesEnum(object key)
    {
        string typeName = key.GetType().Name.Substring(1);
        Files file = Files.max;
        try
        {
            file = (Files)((int)Enum.Parse(typeof(Files), typeName));
        }
        catch (Exception e)
        {
			#if (UNITY_EDITOR)		
            // 에디터에서 사용하지 않은 enum을 걸러낸다
            LogForDebug.LogWarning("[Exception] TextLoader : " + e.ToString() + "    " + typeName);
			#endif
        }
        return file;
    }

    public static string Get(object key, params object[] args)
    {
        string format = Get(key);
        return format == null ? null : string.Format(format, args);
    }
}

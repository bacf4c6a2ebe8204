/*
 * File, string and time helpers: a coroutine that waits out a span of game time, directory listing
 * with optional recursion, a merge of two string arrays that drops duplicates, and localized text
 * for service names, remaining time and dates. GetDirectoryFilesWithSubdirectoryInside lists
 * subdirectory names through GetDirectoryFiles, recurses into each, prefixes their results with
 * the subdirectory name, then appends the matching files of the current directory. Missing
 * directories and empty results come back as null rather than as empty arrays.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;


public partial class GameFuncs
{
	/**
	 * @brief	指定時間だけウェイトをしてくれるコルーチン
	 */	
	public static IEnumerator WaitForSeconds(float fTime)
	{
		// Subtracts GameMath.DeltaTime once per frame, so the wait can overshoot by up to one
		// frame; a time of zero or less ends at once without yielding.
		while(fTime > 0.0f)
		{
			fTime -= GameMath.DeltaTime();
			yield return null;
		};
	}
	
	/*
	 * ファイル検索、ディレクトリ対応
	 */
	public static string[] GetDirectoryFilesWithSubdirectory(string path, string searchFiles = "*", bool isDirectory = true, bool isExt = true)
	{
		return GetDirectoryFilesWithSubdirectoryInside(String.Empty, path, searchFiles, isDirectory, isExt);
	}

	static string[] GetDirectoryFilesWithSubdirectoryInside(string basePath, string path, string searchFiles = "*", bool isDirectory = true, bool isExt = true)
	{
		// Bare subdirectory names with "*" as pattern, so every subdirectory is visited whatever
		// searchFiles is.
		string[] dirs = GetDirectoryFiles(path, "*", false, true, true);
		// Holds results for at most 256 subdirectories per level; more would index past the end.
		string[][] asubdir = new string[256][];
		
		int nSubdirNum = 0;
		if(dirs != null)
		{
			for(int i = 0; i < dirs.Length; i++)
			{
				// Nested calls pass isDirectory false so they return names relative to that
				// subdirectory.
				string[] subdir = GetDirectoryFilesWithSubdirectoryInside(basePath + ((basePath == String.Empty) ? String.Empty : "/") + dirs[i], path + "/" + dirs[i], searchFiles, false, isExt);
				if(subdir != null)
				{
					asubdir[nSubdirNum] = new string[subdir.Length];
					for(int j = 0; j < subdir.Length; j++)
					{
						// A subdirectory "a" containing "x.txt" yields "a/x.txt".
						asubdir[nSubdirNum][j] = dirs[i] + "/" + subdir[j];
					}
					nSubdirNum++;
				}
			}
		}	

		// Only files here are filtered by searchFiles, and with isExt false their extensions are
		// removed.
		string[] files = GetDirectoryFiles(path, searchFiles, false, isExt);
		int nFilesNum = 0;
		if(files != null)
		{
			nFilesNum = files.Length;
		}
		
		int num = 0;
		
		for(int i = 0; i < nSubdirNum; i++)
		{
			num += asubdir[i].Length;
		}
		num += nFilesNum;
		if(num <= 0)
		{
			return null;
		}
		
		string[] ret = new string[num];
		num = 0;

		for(int i = 0; i < nSubdirNum; i++)
		{
			for(int j = 0; j < asubdir[i].Length; j++)
			{
				if(isDirectory)
				{
					// With isDirectory true the root path is prefixed, so "a/x.txt" under "root"
					// becomes "root/a/x.txt".
					ret[num] = path + "/" + asubdir[i][j];
				}
				else
				{
					ret[num] = asubdir[i][j];
				}
				num++;
			}
		}
		
		for(int i = 0; i < nFilesNum; i++)
		{
			if(isDirectory)
			{
				ret[num] = path + "/" + files[i];
			}
			else
			{
				ret[num] = files[i];
			}
			
			num++;
		}

		return ret;
	}
	
	public static string[] GetDirectoryFiles(string path, string searchFiles = "*", bool isDirectory = true, bool isExt = true, bool isGetDirectory = false)
	{
		string[] files = null;
		
		try
		{
			if(isGetDirectory)
			{
				files = Directory.GetDirectories(path, searchFiles);
			}
			else
			{
				files = Directory.GetFiles(path, searchFiles);
			}
		}
		catch (DirectoryNotFoundException)
		{
			return null;
		}
		catch (Exception e)
		{
			Debug.LogError(string.Format("{0} Exception caught.", e));
			
			return null;
		}
		
		if(files != null)
		{
			for(int i = 0; i < files.Length; i++)
			{
				if(!isDirectory)
				{
					while(true)
					{
						// Strips everything up to the last '/' and then up to the last '\',
						// leaving the bare name whichever separator the platform used.
						int nP = files[i].IndexOf('/');
						if(nP >= 0)
						{
							files[i] = files[i].Substring(nP + 1);
						}
						else
						{
							break;
						}
					}
					while(true)
					{
						int nP = files[i].IndexOf('\\');
						if(nP >= 0)
						{
							files[i] = files[i].Substring(nP + 1);
						}
						else
						{
							break;
						}
					}
				}

				if(!isExt)
				{
					// Finds the last '.' so only the final extension goes: "a.b.txt" becomes
					// "a.b", a name without a dot is unchanged, and ".cfg" becomes empty.
					int nP = -1;
					while(true)
					{
						int offset = files[i].IndexOf('.', nP + 1);
						if(offset < 0)
						{
							break;
						};
						nP = offset;
					};

					if(nP >= 0)
					{
						files[i] = files[i].Substring(0, nP);
					}
				}	
			}
		}
		
		return files;
	}
	
	/// <summary>
	/// Returns str1 followed by the entries of str2 not already in str1; if either is null the
	/// other is returned, and if nothing is new str1 itself is returned. Repeats inside str2 are
	/// kept.
	/// </summary>
	public static string[] MargeString(string[] str1, string[] str2, bool isIgnoreCase = false)
	{
		if(str1 == null)
		{
			return str2;
		}
		if(str2 == null)
		{
			return str1;
		}
			
		int nIdx;
		int nNum = 0;
		
		for(nIdx = 0; nIdx < str2.Length; nIdx++)
		{
			bool isHit = false;
			for(int j = 0; j < str1.Length; j++)
			{
				if(String.Compare(str2[nIdx], str1[j], isIgnoreCase) == 0)
				{
					isHit = true;
				}
			}
			
			if(!isHit)
			{
				// Compacts the new entries to the front of str2 in place, so the caller's str2
				// array is overwritten.
				str2[nNum] = (string)str2[nIdx];
				nNum++;	
			}
		}
		
		if(nNum == 0)
		{
			return str1;
		}
		
		string[] ret = new string[str1.Length + nNum];
		for(nIdx = 0; nIdx < str1.Length; nIdx++)
		{
			ret[nIdx] = (string)str1[nIdx];
		}
		
		for(nIdx = 0; nIdx < nNum; nIdx++)
		{
			ret[str1.Length + nIdx] = (string)str2[nIdx];
		}
		
		return ret;
	}

	public static string GetPremiumServiceName (int nType)
	{
		switch(nType) 
		{
		case (int)ProductType.SUB_TYPE_1 :
			// The literal is the lookup passed to Localize; a type not listed falls through to an
			// empty string.
			return "プレミアムサービス＜天＞".Localize();
		case (int)ProductType.SUB_TYPE_2 :
			return "プレミアムサービス＜地＞".Localize();
		case (int)ProductType.SUB_TYPE_3 :
			return "プレミアムサービス＜人＞".Localize();
		}
		return string.Empty;
	}

	// yyyy-MM-dd HH:mm:ss
	public static DateTime DateTimeParse(string tm, DateTime? defaultValue = default(DateTime?))
	{
		DateTime dt;
		// DateTime.TryParse fails on null or unparsable text, and then the given default or
		// DateTime.MinValue is returned.
		if(DateTime.TryParse(tm, out dt) == false)
		{
			dt = defaultValue.HasValue ? defaultValue.Value : DateTime.MinValue;
		}
		return dt;
	}

    public static string getLeftTimeString(uint timeLeftInMinutes)
    {
        // Integer division picks the largest unit strictly exceeded: 1500 gives 1 day, exactly
        // 1440 gives 24 hours, 61 gives 1 hour and 60 gives 60 minutes.
        if (timeLeftInMinutes > 1440)
        {
            return string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_TIME_LEFT_DAYS_NOKORI"), (timeLeftInMinutes / 1440));
        }
        else if (timeLeftInMinutes > 60)
        {
            return string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_TIME_LEFT_HOURS_NOKORI"), (timeLeftInMinutes / 60));
        }
        else
        {
            return string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_TIME_LEFT_MINUTES_NOKORI"), (timeLeftInMinutes));
        }
    }

    public static string getDateYearMonthDay(DateTime dateTime)
    {
        // The format text receives year, month, day and the ToJPString weekday as placeholders 0
        // to 3.
        return string.Format(LocalizationManager.instance.GetLocalizedValue("MSG_GENERAL_DATE_YEAR_MONTH_DAY"), dateTime.Year, dateTime.Month, dateTime.Day, dateTime.DayOfWeek.ToJPString());
    }
}

/*
 * Keeps the .unity3d and .dat resource files in the local document assets directory in step with a
 * ResConfig.xml manifest. It fetches the manifest, hashes the files already on disk, and queues
 * every entry that is missing or whose MD5 differs. Each fetch runs as a coroutine Task, and that
 * Task's Finished handler starts the next stage. The shared downloadType field picks the source:
 * the local main directory first, then the server. Once the queue is prepared or found empty,
 * VersionFile.txt is fetched; finishing the server pass resets downloadType to None and sets flags
 * on LoginDataManager. SetDownloadingInfo only fills the public URL, path and size fields for one
 * queue entry, and no per-file transfer happens in this class.
 */
using UnityEngine;
using System;
using System.Text;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

// 远程资源下载
namespace ResMgr
{
	internal class ResourceRemoteDownloader
	{
		public delegate void OnAssetLoadedDelegate (Hashtable args = null);
		
		/// <summary>
		/// With None, BeginDownloadVersionFile builds an empty path and SetDownloadingInfo sets no
		/// file name or URL.
		/// </summary>
		public enum TypeDownloadAssets
		{	
			None = 0,
			FromLocalMainToLocalDocument,
			FromRemoteToLocalDocument,
		}
		
		/// <summary>
		/// One manifest or on-disk entry: MD5Code is compared as an exact string, Path starts at
		/// "StreamingAssets", and size is in bytes.
		/// </summary>
		public struct pathMd5
		{
			public string MD5Code;
			public string Path;
			public long size;
		}
		
		private static ResourceRemoteDownloader _instance = null;			
		private Dictionary<string, pathMd5>  DicFileMD5; 	 	
		/// <summary>
		/// Reset to 1 before sizes are added, so two changed files of 1000 and 2500 bytes give a
		/// total of 3501.
		/// </summary>
		public uint changeFilesTotalSize = 1;             	// 差异文件的总大小
		public uint changeFilesLoadedSize = 0;	      			// 当前正在下载的文件已经下载大小和完全下载过的文件大小和	
		private List<pathMd5> _needLoadQueue;	      // 由DicFileMD5转化的列表，记录需要下载的文件
		public string curLoadingFileName = string.Empty;      	// 当前正在下载的文件名
		public bool isFileComplenessChecking = false;		// 检查文件的完整性
		public uint curLoadingFileTotalSize = 1;			// 当前正在下载的文件大小	
		
		public TypeDownloadAssets downloadType = TypeDownloadAssets.None;	// 文件从何处何地下载	
		/// <summary>
		/// Set only after AsyncLoadResourceConfigFile writes the manifest, and cleared by the
		/// callback; it tells a failed local copy apart from a finished one.
		/// </summary>
		private bool isDownloadedResConfigFile = false;						// 记录是否从网络下载了"ResConfig.xml"文件
		public bool isSetDownloadInfoFinish = false;						// 是否设置下载文件相关信息
		public string curDownloadingURL = string.Empty;						// 当前下载文件的地址
		public string curFileTargetPath = string.Empty;						// 当前下载的文件存放目录
		public string curTargetDirPath = string.Empty;						// 当前下载文件存放的全目录地址
		public bool isStartDownloadingFile = false;							// 是否开始下载文件
		public bool isToDownNextFile = false;								// 是否下载下一个文件
		public bool isDownloadFinish = false;								// 是否文件完全下载完毕
		public int downloadFileCount = 0;							// 需要下载的文件数
		public int downloadingIndex = 0;									// 正在下载的文件下标索引
		
		// 构造器
		public ResourceRemoteDownloader ()
		{		
		}
		
		// 获取实例
		public static ResourceRemoteDownloader GetInstance ()
		{
			// Created lazily on the first call with no lock; the constructor is public, so other
			// instances can still be made.
			if (_instance == null) {
				_instance = new ResourceRemoteDownloader();
			}
			return _instance;
		}
			
		// 下载RES配置文件
		public void BeginDownloadResConfigFile(string resConfigPath)
		{
			// A fresh map for each manifest fetch, so the Add calls in GetChangeList never meet
			// keys left from an earlier pass.
			DicFileMD5 = new Dictionary<string, pathMd5>();
			curLoadingFileName = UnityHelp.GetTipsStringById(12049);
			 
			Debug.Log ("Start download ResConfig File At: " + resConfigPath);
			
			// This returns as soon as the task exists; the coroutine ends normally on both success
			// and error, so the callback has to check isDownloadedResConfigFile itself.
			Task task = new Task(AsyncLoadResourceConfigFile(resConfigPath),true);
			task.Finished+=new Task.FinishedHandler(CallbackAfterResConfigFileDownload);
		}

		// 下载ResConfig.xml
		private IEnumerator  AsyncLoadResourceConfigFile(string url)
		{
	      	 WWW www = new WWW(url);
		
	      	 while(!www.isDone)
	      	 {			
				yield return www;
	      	 }

	      	 if(string.IsNullOrEmpty(www.error))
	      	 {
				if(www.isDone)	// 下载完成
				{
					//本地保存文件
					string strpath = define.GetLocalDocumentDirAssetsPath();
					// The old file is deleted and the new one written whole, and the flag is set
					// only after the write, so an errored fetch leaves the flag false and any
					// earlier ResConfig.xml in place.
					string strfile = strpath + "ResConfig.xml";
					if (!System.IO.Directory.Exists(strpath))
						System.IO.Directory.CreateDirectory(strpath);																	
					if (File.Exists(strfile))
					{
						File.Delete(strfile);
					}
					File.WriteAllBytes(strfile, www.bytes);							
		                 
					// 1.文件下载完后的处理
					isDownloadedResConfigFile = true;
				}
				else
				{
					yield return null;
				}
				www=null;
			}
		}
				
		// 下载"ResConfig.xml"完成后回调
		public void CallbackAfterResConfigFileDownload(bool manual)
		{
			// Local phase: if the bundled manifest was copied, its changes are queued; if the copy
			// failed, the flow skips straight to the server manifest.
			if(downloadType == TypeDownloadAssets.FromLocalMainToLocalDocument)
			{
				if(isDownloadedResConfigFile)		
				{	// 这时整个ResConfig.xml 已经下载好了						
					isDownloadedResConfigFile = false;
					
					//下面需求比较文件
					GetChangeList();			//读取ResConfig.xml,比较文件，把不同的资源放入下载队列DicFileMD5			
					
					if(DicFileMD5.Count > 0)
					{	
						changeFilesTotalSize =1;
						changeFilesLoadedSize = 0;
					}
					
					_needLoadQueue = new List<pathMd5>();
					foreach(KeyValuePair<string, pathMd5> kv in DicFileMD5)
					{
						_needLoadQueue.Add(kv.Value);
						// During a completeness check the sizes are not added, so the total stays
						// at 1.
						if(!isFileComplenessChecking)
						changeFilesTotalSize += (uint)kv.Value.size;
					}

					// 开始下载
					if(_needLoadQueue.Count > 0)
					{					
						// 初始化需要下载的文件数量
						downloadFileCount = _needLoadQueue.Count;
						// Only the first entry is prepared here; isSetDownloadInfoFinish tells
						// outside code that the current-file fields are ready.
						SetDownloadingInfo(0);
						isSetDownloadInfoFinish = true;
					}
					else
					{
						// Nothing differs, so the flow goes directly to VersionFile.txt.
						CallbackListLoadComplete();
					}		
				}
				else
				{		
					Debug.Log ("End Copy Assets From MainDir to DocumentDir");

					// 开始从服务下载新的res文件
					downloadType = TypeDownloadAssets.FromRemoteToLocalDocument;
					BeginDownloadResConfigFile(GlobalSetting.server_resource_add+"ResConfig.xml");
				}			
			}
			else if(downloadType == TypeDownloadAssets.FromRemoteToLocalDocument)
			{	
				// This branch does not check the flag, so after a failed server fetch the
				// comparison runs against whatever ResConfig.xml is already on disk.
				isDownloadedResConfigFile = false;
					
				//下面需求比较文件
				GetChangeList();			//读取ResConfig.xml,比较文件，把不同的资源放入下载队列DicFileMD5			
				
				if(DicFileMD5.Count > 0)
				{	
					changeFilesTotalSize =1;
					changeFilesLoadedSize = 0;
				}
				
				_needLoadQueue = new List<pathMd5>();
				foreach(KeyValuePair<string, pathMd5> kv in DicFileMD5)
				{
					_needLoadQueue.Add(kv.Value);
					if(!isFileComplenessChecking)
					changeFilesTotalSize += (uint)kv.Value.size;
				}

				// 开始下载
				if(_needLoadQueue.Count > 0)
				{					
					// 初始化需要下载的文件数量
					downloadFileCount = _needLoadQueue.Count;
					SetDownloadingInfo(0);
					isSetDownloadInfoFinish = true;
				}
				else
				{
					CallbackListLoadComplete();
				}		
			}
		}
		
		// 设置下载文件的相关信息
		public void SetDownloadingInfo(int index)
		{
			downloadingIndex = index;
			// An index at or past downloadFileCount leaves the current-file fields unchanged and
			// only sets the two flags below, so passing downloadFileCount marks the queue
			// finished.
			if(downloadingIndex < downloadFileCount)
			{
				// 下载文件名
				if(downloadType == TypeDownloadAssets.FromLocalMainToLocalDocument)
				{
					curLoadingFileName = UnityHelp.GetTipsStringById(12047) + ":" + UnityHelp.GetFilename(_needLoadQueue[index].Path);
				}
				else if(downloadType == TypeDownloadAssets.FromRemoteToLocalDocument)
				{
					curLoadingFileName = UnityHelp.GetTipsStringById(12023) + ":" + UnityHelp.GetFilename(_needLoadQueue[index].Path);
				}
				
				curLoadingFileTotalSize = (uint)_needLoadQueue[index].size;	// 下载文件大小						
							
				// 下载地址
				string languagedir = string.Empty;
				// Any language not listed leaves languagedir empty.
				switch (GlobalSetting.game_Language) 
				{
					case GameLanguage.SimplifiedChinese:
						languagedir = "StreamingAssets/sc/";
					break;
					case GameLanguage.TraditionalChinese:
						languagedir = "StreamingAssets/tc/";
					break;
					case GameLanguage.English:
						languagedir = "StreamingAssets/en/";
					break;
					case GameLanguage.Thai:
						languagedir = "StreamingAssets/th/";
					break;
					case GameLanguage.Vietnamese:
						languagedir = "StreamingAssets/vi/";					
					break;
				}
				
				// The language folder is stripped only from the source URL, not from the target
				// path: with English, Path "StreamingAssets/en/ui/a.unity3d" is fetched from base
				// + "ui/a.unity3d" and saved under root + "StreamingAssets/en/ui/a.unity3d".
				if(downloadType == TypeDownloadAssets.FromLocalMainToLocalDocument)
				{
					curDownloadingURL = define.GetLocalMainDirAssetsURLPath() + _needLoadQueue[index].Path.Replace(languagedir, string.Empty);
				}
				else if(downloadType == TypeDownloadAssets.FromRemoteToLocalDocument)
				{
					curDownloadingURL = GlobalSetting.server_resource_add + _needLoadQueue[index].Path.Replace(languagedir, string.Empty);
				}

				// 文件名包括扩展名
				curFileTargetPath = define.GetLocalDocumentDirAssetsRootPath() + _needLoadQueue[index].Path;

				// 下载文件存放的目录路劲（全目录地址，去掉文件名）不包括扩展名
  			curTargetDirPath = curFileTargetPath.Replace(UnityHelp.GetFilenameExt(_needLoadQueue[index].Path), string.Empty);
			}

			isToDownNextFile = (downloadingIndex < downloadFileCount);	 
			isDownloadFinish = (downloadingIndex >= downloadFileCount);
		}
				
		// 比较MD5值，得到差异部分的文件列表
		public void GetChangeList()
		{
			// The manifest and the directory scan both use this directory.
			string strpath = define.GetLocalDocumentDirAssetsPath();
		
			//获取原始oldXML 即配置文件 Documents/Resources/ResConfig.xml
			Dictionary<string, pathMd5> oldXML = LoadXmlFile(strpath +"/ResConfig.xml");

 			//获取本地文件列表及MD5值
			Dictionary<string, pathMd5> localMD5 = new Dictionary<string,pathMd5>();	
  			// CreateMd5 keys each file by its bare name, so a manifest FileName matches only an
  			// identical name, and its MD5 has to equal BitConverter.ToString output, which is
  			// uppercase hex pairs joined by dashes.
  			CreateMd5(strpath,localMD5);       
 
  			foreach(KeyValuePair<string, pathMd5> kv in oldXML)
       		{
				// An entry whose Path resolves outside the assets root is logged and never queued.
				if( !IsUnderAssetsRoot(kv.Value.Path) )
				{
					Debug.LogWarning("<File path outside assets root> path = " + kv.Value.Path);
					continue;
				}
				// A file missing locally or with a different hash is queued; an equal hash is
				// skipped; local files that are not in the manifest are ignored.
				if( !localMD5.ContainsKey(kv.Key) )	//不存在，放入需要下载的列表
				{		
					DicFileMD5.Add(kv.Key, kv.Value);
				}
				else
				{
					if(kv.Value.MD5Code != localMD5[kv.Key].MD5Code)
					{
						DicFileMD5.Add(kv.Key, kv.Value);
					}
					else
					{
						
					}
				}
	        }
		}
		
		/// <summary>
		/// 读取xml配置文件，放置到Dictionary中.
		/// </summary>
		/// <returns>
		/// 返回Dictionary/
		/// </returns>
		/// <param name='strfile'>
		/// 文件路径 如 Documents/Resources/ResConfg.xml.
		/// </param>
		public Dictionary<string,pathMd5> LoadXmlFile(string strfile)
		{
			// A missing file yields an empty dictionary, which GetChangeList treats as nothing to
			// download.
			Dictionary<string,pathMd5> dic = new Dictionary<string,pathMd5>();
			//读取本地XML文件列表
			if(File.Exists(strfile))
			{
			   	//读取本地的xml文件
			   	string strXml = File.ReadAllText(strfile, System.Text.Encoding.UTF8);		
			    XMLParser jParser = new XMLParser();	//XML解析类，不是线程安全的，否则会导致XMLParser数据错乱；
			    XMLNode rootNode = jParser.Parse(strXml);  
			    XMLNodeList AllFilesNode = rootNode.GetNodeList("Files>0>File");
			    foreach(XMLNode node in AllFilesNode)
				{
					string filename = node.GetValue("@FileName");
					string md5code = node.GetValue("@MD5");
					string path = node.GetValue("@Path");			
					string st = node.GetValue("@FileSize");
					// 当以 Int 类型长度会超出
					long  filelength = (uint)uint.Parse(node.GetValue("@FileSize"));			
			    	// For a duplicate FileName the first entry is kept; later duplicates are still
			    	// logged below.
			    	if(!dic.ContainsKey(filename))	
					{
						pathMd5 pm;
						pm.MD5Code = md5code;
						pm.Path = path;
						pm.size = filelength;
						dic.Add(filename, pm);
					}
			    	Debug.Log ("file="+filename+"  md5="+md5code+"  path="+path+"  size="+filelength);
			    }
			}
			
			return dic;
		}
			
		// 创建本地MD5列表
		/// <summary>
		///  遍历dir目录，创建Dictionary中.
		/// </summary>
		/// <param name='dir'>
		/// 要遍历是目录
		/// </param>
		/// <param name='DicFileMD5'>
		/// 文件列表，含文件名、MD5值及文件路径。
		/// </param>
		private void CreateMd5(string dir,Dictionary<string, pathMd5> DicFileMD5)          
        {             
			// Both loops hash only files directly in this directory; subdirectories are handled
			// after them.
			foreach(string path in Directory.GetFiles(dir,"*.unity3d"))
            {
				// 在Windows平台上不校验平台目录下的资源文件
				if((path.Contains("Android") || path.Contains("iOS") || path.Contains("Windows")) && 
					(Application.platform == RuntimePlatform.WindowsEditor 
					|| Application.platform == RuntimePlatform.WindowsPlayer))
				{
					// On the Windows editor or player, any file whose full path contains
					// "Android", "iOS" or "Windows" (case-sensitive) is left unhashed, so a
					// manifest entry with its name is queued unless a same-named file elsewhere
					// was hashed.
					continue;
				}
				
			 	MD5 md5 = new MD5CryptoServiceProvider();
			   	FileStream logFile = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
			   	// The whole stream is read for the hash, and Length is taken before the stream is
			   	// closed.
			   	byte[] hex_Hash = md5.ComputeHash(logFile);   	
			   	string hash = BitConverter.ToString(hex_Hash);																																			
				long filelength = logFile.Length;
			   	logFile.Close();
			  	        	
				// Because dir is the directory scanned in this call, the key is the bare name:
				// scanning "root/ui" finds "root/ui/a.unity3d" and keys it "a.unity3d".
				string filename = path.Substring(dir.Length+1, path.Length-dir.Length-1);	
				
				pathMd5 pm;
				pm.MD5Code = hash;
				// Every scanned path has to contain "StreamingAssets"; otherwise IndexOf returns
				// -1 and Substring throws.
				int srcIndex=path.IndexOf("StreamingAssets");
				pm.Path = path.Substring(srcIndex);
				pm.size = filelength;
				
				// 防止列表出现重复文件--如果已经存在Dic 列表中，则跳过
				if( !DicFileMD5.ContainsKey(filename) )
				{		
					DicFileMD5.Add(filename, pm);
				}
				else
				{
					// Same-named files in different folders collide on this key, and the first one
					// found keeps the slot; a directory's files are visited before its
					// subdirectories.
					Debug.LogWarning("<Two File has the same name> name = " + path);
				}					
			}
			
			// The .dat pass repeats the same skip, hash and key steps.
			foreach(string path in Directory.GetFiles(dir,"*.dat"))
            {
				// 在Windows平台上不校验平台目录下的资源文件
				if((path.Contains("Android") || path.Contains("iOS") || path.Contains("Windows")) && 
					(Application.platform == RuntimePlatform.WindowsEditor 
					|| Application.platform == RuntimePlatform.WindowsPlayer))
				{
					continue;
				}
				
			 	MD5 md5 = new MD5CryptoServiceProvider();
			   	FileStream logFile = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
			   	byte[] hex_Hash = md5.ComputeHash(logFile);   	
			   	string hash = BitConverter.ToString(hex_Hash);																																			
				long filelength = logFile.Length;
			   	logFile.Close();
			  	        	
				string filename = path.Substring(dir.Length+1, path.Length-dir.Length-1);	
				
				pathMd5 pm;
				pm.MD5Code = hash;
				int srcIndex=path.IndexOf("StreamingAssets");
				pm.Path = path.Substring(srcIndex);
				pm.size = filelength;
				
				// 防止列表出现重复文件--如果已经存在Dic 列表中，则跳过
				if( !DicFileMD5.ContainsKey(filename) )
				{		
					DicFileMD5.Add(filename, pm);
				}
				else
				{
					Debug.LogWarning("<Two File has the same name> name = " + path);
				}					
			}
			
        	string[] dirs = Directory.GetDirectories(dir);
           	foreach (string dirinner in dirs)
           	{
				// Recursion goes depth-first through every subdirectory and fills the one shared
				// dictionary.
				CreateMd5(dirinner, DicFileMD5); //递归调用
           	}          
        }     	   
		
		// 判断文件存放路径是否位于资源根目录内
		private static bool IsUnderAssetsRoot(string relativePath)
		{
			if (string.IsNullOrEmpty(relativePath))
				return false;
			try
			{
				string root = define.GetLocalDocumentDirAssetsRootPath();
				string rootFull = Path.GetFullPath(string.IsNullOrEmpty(root) ? "." : root);
				// The trailing separator keeps a sibling such as "/docs2/x" from passing as inside
				// "/docs".
				if (!rootFull.EndsWith(Path.DirectorySeparatorChar.ToString()) && !rootFull.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
					rootFull += Path.DirectorySeparatorChar;
				// GetFullPath collapses ".." segments, so with root "/docs/" the path
				// "StreamingAssets/../../etc/x" resolves to "/etc/x" and fails the prefix test.
				string targetFull = Path.GetFullPath(root + relativePath);
				return targetFull.StartsWith(rootFull, StringComparison.Ordinal);
			}
			catch (Exception)
			{
				// Any exception from path resolution, such as invalid characters, counts as
				// outside the root.
				return false;
			}
		}
		
		// 计算待下载文件的总大小
		private uint GetChangeFilesSize()
		{
			// Each long size is cast to uint and summed with default unchecked arithmetic, so a
			// total past 4294967295 wraps around.
			uint tmp = 0;
			// KeyValuePair结构体
			foreach(KeyValuePair<string, pathMd5> kv in DicFileMD5)
			{					
				tmp += (uint)kv.Value.size;
			}
			return tmp;
		}
					
		// 下载列表队列完毕后的回调
		private void CallbackListLoadComplete()
		{
			// 下载清单文件
			Debug.Log ("Change Files Download Complete,Begin Download VersionFile");
			// Being private, this runs only from the empty-queue branches of
			// CallbackAfterResConfigFileDownload.
			BeginDownloadVersionFile();	
		}
		
		// 检查资源文件的完整性
		public void CheckResourceFileCompleteness()
		{					
			Debug.Log ("Begin check file completeness");
			// 初始化数据
			isFileComplenessChecking = true;
			// Queue, counters and current-file fields are cleared so values from the previous pass
			// do not carry into this one.
			DicFileMD5 = new Dictionary<string, pathMd5>();
			_needLoadQueue = new List<pathMd5>();
			isToDownNextFile =false;
			isDownloadFinish = false;	 
			downloadFileCount = 0;	
			downloadingIndex = 0;
			curDownloadingURL = string.Empty;						// 当前下载文件的地址
			curFileTargetPath = string.Empty;						// 当前下载的文件存放目录
			curTargetDirPath = string.Empty;						// 当前下载文件存放的全目录地址
			curLoadingFileName = UnityHelp.GetTipsStringById(12024);
			curLoadingFileTotalSize = 0;
			
			downloadType = TypeDownloadAssets.FromRemoteToLocalDocument;
			// 下载服务器资源配置文件
			BeginDownloadResConfigFile(GlobalSetting.server_resource_add+"ResConfig.xml");	
			Debug.Log ("End check file completeness");
			isFileComplenessChecking = false;
		}	

		// 下载VertionFile文件
		public void BeginDownloadVersionFile()
		{		
			string path = string.Empty;
			
			if(downloadType == TypeDownloadAssets.FromLocalMainToLocalDocument)
			{
				path =  define.GetLocalMainDirAssetsURLPath() + "VersionFile.txt";
			}
			else if(downloadType == TypeDownloadAssets.FromRemoteToLocalDocument)
			{
				path = GlobalSetting.server_resource_add+"VersionFile.txt";
			}
		
		 	Debug.Log ("Start download VersionFile At: " + path);
		
			Task task = new Task(AsyncLoadVersionFile(path),true);
			task.Finished+=new Task.FinishedHandler(CallbackAfteVersionFileDownload);
		}

		// 下载VertionFile文件
		private IEnumerator  AsyncLoadVersionFile(string url)
		{
	      	 WWW www = new WWW(url);
		
	      	 while(!www.isDone)
	      	 {			
				yield return www;
	      	 }

	      	 // On a successful download, an existing VersionFile.txt is deleted and replaced by the downloaded bytes.
	      	 if(www.isDone && string.IsNullOrEmpty(www.error))	// 下载完成
	      	 {
					//本地保存文件
					string strpath = define.GetLocalDocumentDirAssetsPath();
					if (!System.IO.Directory.Exists(strpath))
						System.IO.Directory.CreateDirectory(strpath);																	
					if (File.Exists(strpath+ "VersionFile.txt"))
					{
						File.Delete(strpath+ "VersionFile.txt");
					}
					string strfile = strpath + "VersionFile.txt";
					File.WriteAllBytes(strfile, www.bytes);							
	     	 }
			else
			{
				yield return null;
			}
			www=null;

	     }
					
		// 下载VersionFile完成后回调
		public void CallbackAfteVersionFileDownload(bool manual)
		{
			// After the local-phase version file the server pass begins; after the server-phase
			// one the sequence ends, and success of the download is not checked here.
			if(downloadType == TypeDownloadAssets.FromLocalMainToLocalDocument)
			{
				// 开始从服务下载新的res文件
				downloadType = TypeDownloadAssets.FromRemoteToLocalDocument;
				BeginDownloadResConfigFile(GlobalSetting.server_resource_add+"ResConfig.xml");
			}
			else if(downloadType == TypeDownloadAssets.FromRemoteToLocalDocument)
			{
				downloadType = TypeDownloadAssets.None;
				// 整个清单文件下载完成
				Debug.Log("VersionFile Download Complete");
			
				curLoadingFileName = UnityHelp.GetTipsStringById(12025);
				curLoadingFileTotalSize = 0;
			
				// These flags report the hot update as finished to LoginDataManager.
				LoginDataManager.getInstance().bHotUpdating = false;	
				LoginDataManager.getInstance().bDownloadVersionFileFinished = true;
			}
		}
	}
}

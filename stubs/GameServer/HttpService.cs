// Plain stand-in for the account server's web host, on loopback: serves GlobalInfo_<id>.xml (the
// account server's address, read by GlobalSetting.SetGlobalServrIP) and, for the resource update,
// VersionFile.txt (this server's version), ResConfig.xml and the files it lists, taken from the
// repository's StreamingAssets/.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace GameServer
{
	public class HttpService
	{
		private readonly ServerSettings settings;
		private readonly AccountService accounts;
		private HttpListener listener;
		private Thread thread;

		public HttpService(ServerSettings settings, AccountService accounts)
		{
			this.settings = settings;
			this.accounts = accounts;
		}

		public void Start()
		{
			listener = new HttpListener();
			listener.Prefixes.Add(settings.HttpRoot);
			listener.Start();
			thread = new Thread(Loop);
			thread.IsBackground = true;
			thread.Name = "http";
			thread.Start();
		}

		public void Stop()
		{
			try { listener.Stop(); listener.Close(); } catch (Exception) { }
		}

		private void Loop()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				try
				{
					Answer(context);
				}
				catch (Exception e)
				{
					Console.WriteLine("[http] " + e.Message);
				}
			}
		}

		private void Answer(HttpListenerContext context)
		{
			string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
			string fileName = path.Substring(path.LastIndexOf('/') + 1);
			byte[] content = null;

			if (fileName.StartsWith("GlobalInfo_") && fileName.EndsWith(".xml"))
			{
				content = Encoding.UTF8.GetBytes(GlobalInfo());
			}
			else if (fileName == "VersionFile.txt")
			{
				byte[] version = new byte[10];
				byte[] text = Encoding.UTF8.GetBytes(accounts.Version);
				Buffer.BlockCopy(text, 0, version, 0, Math.Min(10, text.Length));
				content = version;
			}
			else if (path.StartsWith("/war/"))
			{
				content = WarFiles.Get(path);
			}
			else
			{
				string file = FindShippedFile(path);
				if (file != null)
				{
					content = File.ReadAllBytes(file);
				}
			}

			if (settings.Verbose)
			{
				Console.WriteLine("[http] " + path + (content == null ? " not found" : ""));
			}
			HttpListenerResponse response = context.Response;
			if (content == null)
			{
				response.StatusCode = 404;
				response.Close();
				return;
			}
			response.ContentLength64 = content.Length;
			response.OutputStream.Write(content, 0, content.Length);
			response.Close();
		}

		/// <summary>The account server's address, in the layout GlobalSetting.SetGlobalServrIP reads.</summary>
		private string GlobalInfo()
		{
			return "<GlobalInfo>\n"
				+ "  <GlobalServerIp value=\"" + settings.Host + "\"/>\n"
				+ "  <GlobalServerPort value=\"" + settings.AccountPort + "\"/>\n"
				+ "  <CallBackURL_LJ value=\"\"/>\n"
				+ "  <CallBackURL_UC value=\"\"/>\n"
				+ "  <CallBackURL_LY value=\"\"/>\n"
				+ "</GlobalInfo>\n";
		}

		/// <summary>
		/// The client asks for resource-folder + patch + "/" + the file's path below its language
		/// folder; the folder names in front are the server's own. The longest tail of the request
		/// path that names a file under StreamingAssets/ wins; nothing outside it is served.
		/// </summary>
		private string FindShippedFile(string path)
		{
			string root = Path.GetFullPath(settings.AssetsDir) + Path.DirectorySeparatorChar;
			string[] segments = path.Trim('/').Split('/');
			for (int i = 0; i < segments.Length; i++)
			{
				string tail = string.Join("/", segments, i, segments.Length - i);
				string full = Path.GetFullPath(Path.Combine(root, tail));
				if (full.StartsWith(root, StringComparison.Ordinal) && File.Exists(full))
				{
					return full;
				}
			}
			return null;
		}
	}
}

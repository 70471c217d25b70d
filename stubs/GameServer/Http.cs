// Stands in for the game's servers (not rebuilt): the CDS and the CDN over HTTP. The CDS check
// answers in the XML that CDS reads, pointing cloud and CDN at this stand-in; the CDN serves the
// folder CDN/ of the content folder (its root is the CDN root), with info/version.gvs told the game
// server's port, and makes each asset bundle the downloader asks for on the fly, as the zip archive
// the engine stand-in reads, from the content folder's BundleResources/<bundle>/.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Threading;
using MiniJSON;

public partial class GameServer
{
	HttpListener m_Http;

	void StartHttp()
	{
		m_Http = new HttpListener();
		m_Http.Prefixes.Add("http://127.0.0.1:" + httpPort + "/");
		m_Http.Start();
		new Thread(ServeHttp) { IsBackground = true }.Start();
	}

	void StopHttp()
	{
		m_Http.Close();
	}

	void ServeHttp()
	{
		while (true)
		{
			HttpListenerContext context;
			try
			{
				context = m_Http.GetContext();
			}
			catch (Exception)
			{
				return;
			}
			string path = context.Request.Url.AbsolutePath;
			try
			{
				byte[] body = Answer(path);
				Log("HTTP {0}{1}", path, body == null ? ": not found" : "");
				if (body == null)
					context.Response.StatusCode = 404;
				else
					context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
			catch (Exception e)
			{
				Log("HTTP {0} failed: {1}", path, e.Message);
			}
		}
	}

	byte[] Answer(string path)
	{
		string cdn = Path.Combine(m_Content, "CDN");
		// One element a line: CDS reads each value and then looks for the next name after it.
		if (path == "/mcc/mcc_check_v2.php")
			return Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<cds>\n<result_value>1</result_value>\n<result_msg>OK</result_msg>\n"
				+ "<cloud_url>127.0.0.1</cloud_url>\n<cdn_url>http://127.0.0.1:" + httpPort + "</cdn_url>\n</cds>\n");

		string rel = Uri.UnescapeDataString(path).TrimStart('/');
		string file = Path.GetFullPath(Path.Combine(cdn, rel));
		if (!file.StartsWith(Path.GetFullPath(cdn) + Path.DirectorySeparatorChar))
			return null;

		if (rel == "info/version.gvs" && File.Exists(file))
		{
			// The versions the CDN allows, each pointed at this game server.
			List<object> list = (List<object>)Json.Deserialize(File.ReadAllText(file));
			foreach (Dictionary<string, object> entry in list)
				entry["port"] = port.ToString();
			return Encoding.UTF8.GetBytes(Json.Serialize(list));
		}
		if (File.Exists(file))
			return File.ReadAllBytes(file);

		// A bundle of the list (BundleData.txt, BuildStates.txt) is the folder of BundleResources of its
		// name (Xml.assetBundle: BundleResources/xml), zipped.
		string bundles = Path.Combine(m_Content, "BundleResources");
		if (rel.EndsWith(".assetBundle") && Directory.Exists(bundles))
			foreach (string dir in Directory.GetDirectories(bundles))
				if (string.Equals(Path.GetFileName(dir) + ".assetBundle", rel, StringComparison.OrdinalIgnoreCase))
				{
					MemoryStream zip = new MemoryStream();
					using (ZipArchive archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
						foreach (string f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
							archive.CreateEntryFromFile(f, Path.GetRelativePath(dir, f).Replace('\\', '/'));
					return zip.ToArray();
				}
		// A bundle of no folder holds only art (prefabs are the host's): an empty archive.
		if (rel.EndsWith(".assetBundle"))
		{
			MemoryStream empty = new MemoryStream();
			new ZipArchive(empty, ZipArchiveMode.Create, true).Dispose();
			return empty.ToArray();
		}
		return null;
	}
}

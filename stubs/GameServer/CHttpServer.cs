// Stand-in for the patch, image and upload hosts (the servers are not here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace GameServer
{
	/// <summary>
	/// Stand-in for the patch, image and upload hosts: the version file and bundles ResourceSwitcher
	/// reads, blank shop images, and the share image upload with the links CSoomlaManager splits.
	/// </summary>
	public class CHttpServer
	{
		// A blank 1x1 picture, white, in the PNG form the engine's textures read and write (8-bit RGBA).
		static readonly byte[] s_BlankImage = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR42mP4DwQACfsD/Wj6HMwAAAAASUVORK5CYII=");
		readonly HttpListener m_Listener = new HttpListener();
		readonly Dictionary<string, byte[]> m_Uploads = new Dictionary<string, byte[]>();
		readonly CGameServer m_Server;

		public CHttpServer(CGameServer server, int nPort)
		{
			m_Server = server;
			m_Listener.Prefixes.Add("http://127.0.0.1:" + nPort + "/");
		}

		public void Start()
		{
			m_Listener.Start();
			Thread thread = new Thread(() =>
			{
				try
				{
					while (true)
						Answer(m_Listener.GetContext());
				}
				catch (HttpListenerException) { }
				catch (ObjectDisposedException) { }
			});
			thread.IsBackground = true;
			thread.Start();
		}

		public void Stop()
		{
			m_Listener.Close();
		}

		void Answer(HttpListenerContext context)
		{
			string path = context.Request.Url.AbsolutePath;
			byte[] body = null;
			CPlayerState p = m_Server.m_State;
			if (path == "/patch/version.xml")
			{
				// The version, the agreement the player has to accept and its text (Base64), then the patch files.
				StringBuilder xml = new StringBuilder("<version number=\"" + p.patchVersion + "\" agreement=\"" + p.agreementVersion + "\" agreementText=\"" + p.agreementText + "\">");
				foreach (KeyValuePair<string, string> file in p.patchFiles)
					xml.Append("<file name=\"" + file.Key + "\" size=\"" + Encoding.UTF8.GetByteCount(file.Value) + "\"/>");
				body = Encoding.UTF8.GetBytes(xml.Append("</version>").ToString());
			}
			else if (path.StartsWith("/patch/") && p.patchFiles.ContainsKey(path.Substring(7)))
				body = Encoding.UTF8.GetBytes(p.patchFiles[path.Substring(7)]);
			else if (path.StartsWith("/images/shop/"))
			{
				// The file name a downloaded picture is kept under, in the header CFriendKakao reads.
				context.Response.AddHeader("Content-Disposition", "attachment; filename=\"" + Path.GetFileName(path) + "\"");
				body = s_BlankImage;
			}
			else if (path == "/api/fileup/upload.php")
			{
				// The reply is the image's address, the Android link and the iOS link, "__sep__" between.
				string name = Upload(context.Request);
				string host = "http://" + context.Request.Url.Authority + "/";
				body = name == null ? null : Encoding.UTF8.GetBytes(host + "files/" + name + "__sep__" + host + "link/android__sep__" + host + "link/ios");
			}
			else if (path.StartsWith("/files/"))
				lock (m_Uploads)
					m_Uploads.TryGetValue(path.Substring(7), out body);
			context.Response.StatusCode = body == null ? 404 : 200;
			if (body != null)
				context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}

		// Keeps the file part of a multipart form under its file name.
		string Upload(HttpListenerRequest request)
		{
			MemoryStream data = new MemoryStream();
			request.InputStream.CopyTo(data);
			string text = Encoding.Latin1.GetString(data.ToArray());
			Match part = Regex.Match(text, "filename=\"?([^\";\\r]+)\"?[^\\r]*\\r\\n(?:[^\\r]+\\r\\n)*\\r\\n");
			string boundary = "\r\n--" + Regex.Match(request.ContentType ?? string.Empty, "boundary=\"?([^\";]+)").Groups[1].Value;
			if (!part.Success)
				return null;
			int start = part.Index + part.Length, end = text.IndexOf(boundary, start);
			lock (m_Uploads)
				m_Uploads[part.Groups[1].Value] = Encoding.Latin1.GetBytes(text.Substring(start, (end < 0 ? text.Length : end) - start));
			return part.Groups[1].Value;
		}
	}
}

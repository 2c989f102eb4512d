// Stand-in for UnityEngine.WWWForm: fields sent url-encoded (UTF-8), or as multipart/form-data once binary data is added.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine {
	public class WWWForm {
		class Part { public string name, value, fileName, mimeType; public byte[] bytes; }
		List<Part> parts = new List<Part>();
		bool multipart;
		string boundary = "----form" + Guid.NewGuid().ToString("N");

		/// <summary>
		/// Unlike Unity, this stub has no AddField overload taking an int or an Encoding.
		/// </summary>
		public void AddField(string fieldName, string value) { parts.Add(new Part { name = fieldName, value = value }); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null) {
			parts.Add(new Part { name = fieldName, bytes = contents, fileName = fileName ?? fieldName + ".dat", mimeType = mimeType ?? "application/octet-stream" });
			multipart = true;
		}

		public Dictionary<string, string> headers {
			get { return new Dictionary<string, string> { { "Content-Type", multipart ? "multipart/form-data; boundary=" + boundary : "application/x-www-form-urlencoded" } }; }
		}

		public byte[] data {
			get {
				if(!multipart) return Encoding.UTF8.GetBytes(string.Join("&", parts.ConvertAll(p => Uri.EscapeDataString(p.name) + "=" + Uri.EscapeDataString(p.value ?? ""))));
				MemoryStream m = new MemoryStream();
				Action<string> w = s => { byte[] b = Encoding.UTF8.GetBytes(s); m.Write(b, 0, b.Length); };
				foreach(Part p in parts) {
					w("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + p.name + "\"");
					if(p.bytes == null) w("\r\nContent-Type: text/plain; charset=\"utf-8\"\r\n\r\n" + p.value + "\r\n");
					else { w("; filename=\"" + p.fileName + "\"\r\nContent-Type: " + p.mimeType + "\r\n\r\n"); m.Write(p.bytes, 0, p.bytes.Length); w("\r\n"); }
				}
				w("--" + boundary + "--\r\n");
				return m.ToArray();
			}
		}
	}
}

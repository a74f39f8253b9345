using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

/// <summary>
/// The app's integrity hash, sent (encrypted) to the auth server at login so that it can tell a
/// changed client: the SHA-256 of the game's own code file, in lower-case hex. Init works it out
/// on a worker thread; IsInit turns true once hash is ready (AuthConnector waits for it).
/// </summary>
public class RichTailServiceImpl
{
	private volatile bool isInit = false;
	private string m_Hash = string.Empty;

	public bool IsInit
	{
		get { return isInit; }
	}

	public string hash
	{
		get { return m_Hash; }
	}

	public void Init()
	{
		if (isInit)
		{
			return;
		}
		string path = typeof(RichTailServiceImpl).Assembly.Location;
		Thread thread = new Thread(delegate()
		{
			m_Hash = computeHash(path);
			isInit = true;
		});
		thread.IsBackground = true;
		thread.Start();
	}

	private static string computeHash(string path)
	{
		try
		{
			byte[] data;
			if (!string.IsNullOrEmpty(path) && File.Exists(path))
			{
				data = File.ReadAllBytes(path);
			}
			else
			{
				// No file to read (an in-memory assembly): its name and version stand for it.
				data = Encoding.UTF8.GetBytes(typeof(RichTailServiceImpl).Assembly.FullName);
			}
			using (SHA256 sha = SHA256.Create())
			{
				byte[] digest = sha.ComputeHash(data);
				StringBuilder sb = new StringBuilder(digest.Length * 2);
				for (int i = 0; i < digest.Length; i++)
				{
					sb.Append(digest[i].ToString("x2"));
				}
				return sb.ToString();
			}
		}
		catch (Exception e)
		{
			Constants.LogError("RichTailServiceImpl: ", e.Message);
			return string.Empty;
		}
	}
}

using System;
using System.IO;
using System.Linq;
using System.Text;
using GameServer;
using Sfs2X;
using Sfs2X.Entities.Data;
using Sfs2X.Util;
using UnityEngine;
using Xunit;

public class NetworkTests : IDisposable
{
	Server m_Server;

	/// <summary>
	/// After a test that connected: its objects go as a scene's do (OnDestroy closes the socket and
	/// takes the loaders off NetworkManager.LoadingEvent), then the stand-in stops.
	/// </summary>
	public void Dispose()
	{
		if (m_Server != null)
		{
			foreach (GameObject root in Engine.Roots())
			{
				UnityEngine.Object.Destroy(root);
			}
			Engine.Frame();
			m_Server.Stop();
		}
	}

	// ---- helpers ----

	/// <summary>
	/// The boot scene's network objects, the server stand-in with these replies, and the game
	/// connection opened as NetworkManager opens it once the auth server has named the game
	/// server (AuthConnector's LOGIN_SERVER_INFO: mServerInfo.SetData, then InGameConnect).
	/// Returns once NetworkManager has handled LOGIN: it then asks for the resource version ("3").
	/// </summary>
	Server connect(string replies, out NetworkManager network)
	{
		World.Reset();
		Server server = new Server(replies);
		m_Server = server;
		server.Start(0);
		SmartFox.HostMap["*"] = "127.0.0.1:" + server.Port;

		GameObject boot = new GameObject("Boot");
		network = boot.AddComponent<NetworkManager>();
		boot.AddComponent<LoginManager>();
		// The logo stays up: loading the title scene is not part of these tests.
		boot.AddComponent<LogoManager>().LogoTime = 3600f;
		Engine.Frame();

		network.mServerInfo.SetData("game1.example", 9933, 9933, 1, "game1", false, 0, "guest-account");
		network.mLoginState = NetworkManager.LoginState.InGameConnect;
		Assert.True(World.RunUntil(() => server.Received.Any(r => r.Name == Protocol.RESOURCE_VERSION.Key)));
		return server;
	}

	// ---- the SmartFox replacement and the game-server stand-in; enums ----

	[Fact]
	public void ANewCharacterComesThroughTheWireIntoItsRecordWithTheClassThatWasSent()
	{
		// CREATE_CHARACTER sends the class as a byte (CharacterContentWindow); the reply's "1" is
		// the new character, which the handler fills into a DCharSimpleInfo by position and whose
		// job byte DCharSimpleInfo.UpdateHelper turns back into the class with ToEnum.
		SFSObject request = SFSObject.NewInstance();
		request.PutByte("2", (byte)Constants.ChainComboEnum.E_Class.Magician);
		SFSObject character = SFSObject.NewInstance();
		character.PutInt("0", 7);
		character.PutUtfString("1", "Guest1");
		character.PutByte("2", request.GetByte("2"));
		character.PutByte("3", 1);
		character.PutLong("14", 1500000000000L);
		SFSObject sent = SFSObject.NewInstance();
		sent.PutSFSObject("1", character);

		SFSObject reply = SFSObject.NewFromBinaryData(sent.ToBinary());
		DCharSimpleInfo info = new DCharSimpleInfo();
		SFSObjectUtil.setSFSObjectToObjectData(reply.GetSFSObject("1"), info);

		Assert.Equal(7, info.cid);
		Assert.Equal("Guest1", info.name);
		Assert.Equal(1, info.level);
		Assert.Equal(1500000000000L, info.delete_lock_dt);
		Assert.Equal(Constants.ChainComboEnum.E_Class.Magician, Constants.ToEnum<Constants.ChainComboEnum.E_Class>(info.job));
		// A value of another type than the record's field is an error, not a silent conversion.
		character.PutInt("2", 2);
		Assert.Throws<Exception>(() => SFSObjectUtil.setSFSObjectToObjectData(character, new DCharSimpleInfo()));
	}

	[Fact]
	public void ProtocolSendReachesTheServerStandInAndItsRepliesReachTheHandlersInOrder()
	{
		string replies = "{ \"commands\": { \"11\": ["
			+ " { \"params\": { \"0\": { \"byte\": 1 }, \"1\": 42, \"4\": { \"long\": 1500000000000 } } },"
			+ " { \"params\": { \"0\": { \"byte\": 12 } } } ] } }";
		NetworkManager network;
		Server server = connect(replies, out network);
		SFSObject request = SFSObject.NewInstance();
		request.PutUtfString("1", "hello");
		bool first = false, second = true;
		ResultCode firstCode = null, secondCode = null;
		SFSObject firstReply = null;
		Protocol.USER_INFO.Send(delegate(bool ok, SFSObject reply, ResultCode code) { first = ok; firstCode = code; firstReply = reply; }, request);
		Protocol.USER_INFO.Send(delegate(bool ok, SFSObject reply, ResultCode code) { second = ok; secondCode = code; });

		Assert.True(World.RunUntil(() => secondCode != null));
		ServerRequest sent = server.Received.First(r => r.Kind == "extension" && r.Name == "11");
		Assert.Equal("hello", sent.Params.GetUtfString("1"));
		Assert.True(first);
		Assert.Same(ResultCode.SUCCESS, firstCode);
		Assert.Equal(42, firstReply.GetInt("1"));
		Assert.Equal(1500000000000L, firstReply.GetLong("4"));
		Assert.False(second);
		Assert.Same(ResultCode.NOT_ENOUGHT_GOLD, secondCode);
	}

	// ---- the enum-like registries ----

	[Fact]
	public void ProtocolAndResultCodeAreFoundByTheirKeys()
	{
		Assert.Same(Protocol.USER_INFO, Protocol.GetByKey("11"));
		Assert.Null(Protocol.GetByKey("99999"));
		Assert.Same(ResultCode.SERVER_IS_BUSY, ResultCode.GetByKey((byte)7));
		// LOGIN_ERROR hands its code over as a short.
		Assert.Same(ResultCode.SERVER_IS_BUSY, ResultCode.GetByKey((short)7));
		// 40 is a gap in the table.
		Assert.Null(ResultCode.GetByKey((byte)40));
		// Each key names one entry, so a reply is never taken for another command or result.
		foreach (Protocol protocol in Protocol.GetValues())
		{
			Assert.Same(protocol, Protocol.GetByKey(protocol.Key));
		}
		foreach (ResultCode code in ResultCode.GetValues())
		{
			Assert.Same(code, ResultCode.GetByKey(code.Key));
		}
	}

	// ---- the language data that the login fetches, and Localize ----

	[Fact]
	public void TheLoginFetchesTheLanguageDataThatResourceVersionNamesAndLocalizeGivesItsText()
	{
		// RESOURCE_VERSION gives the data files' key and iv, encrypted with the session token as
		// the server does, and the files as DResourceVersion records ("0" name, "1" version,
		// "2" server only, "3" path on the game server's host).
		const string token = "00112233445566778899aabbccddeeff";
		const string iv = "5a1c9e7b3d2f8a64";
		AesEncrypterWindow.AesEncrypter session = new AesEncrypterWindow.AesEncrypter(token);
		string replies = "{ \"sessionToken\": \"" + token + "\", \"commands\": { \"3\": { \"params\": {"
			+ " \"0\": { \"byte\": 1 },"
			+ " \"1\": { \"bytes\": \"" + Convert.ToBase64String(session.encrypt(Encoding.UTF8.GetBytes("k3y-0f-the-data-files-0123456789"))) + "\" },"
			+ " \"2\": { \"bytes\": \"" + Convert.ToBase64String(session.encrypt(Encoding.UTF8.GetBytes(iv))) + "\" },"
			+ " \"3\": { \"short\": 5 },"
			+ " \"4\": [ { \"0\": \"LanguageData\", \"1\": 5, \"2\": { \"byte\": 0 }, \"3\": \"files/LanguageData\" },"
			+ " { \"0\": \"MonsterData\", \"1\": 5, \"2\": { \"byte\": 1 }, \"3\": \"not-served\" } ] } } } }";

		// The language data file on the server's host: an SFSArray of records, each the byte form
		// of a LanguageData, encrypted with the data files' iv.
		string web = Path.Combine(Path.GetTempPath(), "net-test-web-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(web, "files"));
		SFSArray records = SFSArray.NewInstance();
		records.AddByteArray(SFSObjectUtil.getObjectToByteArray(newText(Constants.Localize.E_LocalizeKey.A23, "확인", "OK", "はい"), new ByteArray()));
		records.AddByteArray(SFSObjectUtil.getObjectToByteArray(newText(Constants.Localize.E_LocalizeKey.A110, "골드 부족", "Not enough gold", "ゴールド不足"), new ByteArray()));
		File.WriteAllBytes(Path.Combine(web, "files", "LanguageData"), new AesEncrypterWindow.AesEncrypter(iv).encrypt(records.ToBinary().Bytes));

		string dataRoot = Engine.DataRoot;
		Func<string, GameObject> views = Engine.PrefabViewLoader;
		string oldWeb;
		bool hadWeb = Engine.WebHosts.TryGetValue("game1.example", out oldWeb);
		Engine.DataRoot = Path.Combine(web, "device");
		Engine.WebHosts["game1.example"] = web;
		// The Managers prefab that the file load instantiates holds the data loaders.
		Engine.PrefabViewLoader = delegate(string path)
		{
			GameObject asset = null;
			if (path == "Public/Etc/Managers")
			{
				asset = Engine.CreateAsset("Managers", null, true);
				asset.AddComponent<CharacterManager>();
				asset.AddComponent<LanguageDataManager>();
			}
			return asset;
		};
		NetworkManager network;
		try
		{
			connect(replies, out network);
			Assert.True(World.RunUntil(() => network.mLoginState == NetworkManager.LoginState.FinishedFilesLoad));
			// The record's version is kept once its file is stored; the server-only one is skipped.
			Assert.Equal(5, PlayerPrefs.GetInt("res_ver"));
			Assert.Equal(5, PlayerPrefs.GetInt(Constants.Resource.GetEnumResKey(Constants.Resource.E_DataType.LanguageData)));
			Assert.False(File.Exists(Constants.Resource.GetEnumResPath(Constants.Resource.E_DataType.MonsterData)));

			Assert.Equal("OK", Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A23));
			Assert.Equal("OK", Constants.Localize.OK);
			// A result code's message is the text of its key (NOT_ENOUGHT_GOLD is not coloured).
			Assert.Equal("Not enough gold", ResultCode.NOT_ENOUGHT_GOLD.Message);
			Assert.Equal("ERROR: " + (int)Constants.Localize.E_LocalizeKey.A51, Constants.Localize.CANCEL);
			NGUILocalization.instance.currentLanguage = "Korean";
			Assert.Equal("확인", Constants.Localize.GetText(Constants.Localize.E_LocalizeKey.A23));
		}
		finally
		{
			Engine.PrefabViewLoader = views;
			Engine.DataRoot = dataRoot;
			Directory.Delete(web, true);
			if (hadWeb)
			{
				Engine.WebHosts["game1.example"] = oldWeb;
			}
			else
			{
				Engine.WebHosts.Remove("game1.example");
			}
		}
	}

	static LanguageData newText(Constants.Localize.E_LocalizeKey key, string korean, string english, string japanese)
	{
		LanguageData data = new LanguageData();
		data.no = (int)key;
		data.korean = korean;
		data.english = english;
		data.japanese = japanese;
		return data;
	}
}

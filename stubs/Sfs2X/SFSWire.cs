// Stand-in for the SmartFoxServer 2X client API (Sfs2X): the message framing of this replacement's
// own protocol, shared by SmartFox and the GameServer stand-in. Each message is an SFSObject sent
// as a 4-byte big-endian length and its ToBinary bytes. Key "k" holds the message kind (a byte).
//   server -> client: HANDSHAKE {tk: session token}
//                     LOGIN {zn: zone, un: user name, p: data} or {zn, ec: short error code, em: text}
//                     LOGOUT {}, EXTENSION {c: command, p: params, r: room id}, UDP_INIT {}
//   client -> server: LOGIN {zn, un, pw, p: params}, LOGOUT {}, EXTENSION {c, p, r, u: UDP flag},
//                     UDP_INIT {}
using System;
using System.IO;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

namespace Sfs2X
{
	internal static class SFSWire
	{
		public const byte HANDSHAKE = 0;
		public const byte LOGIN = 1;
		public const byte LOGOUT = 2;
		public const byte EXTENSION = 3;
		public const byte UDP_INIT = 4;

		public const string KIND = "k";
		public const string TOKEN = "tk";
		public const string ZONE = "zn";
		public const string USER = "un";
		public const string PASSWORD = "pw";
		public const string PARAMS = "p";
		public const string ERROR_CODE = "ec";
		public const string ERROR_MESSAGE = "em";
		public const string COMMAND = "c";
		public const string ROOM = "r";
		public const string UDP = "u";

		private const int MAX_FRAME = 64 * 1024 * 1024;

		public static SFSObject NewMessage(byte kind)
		{
			SFSObject message = SFSObject.NewInstance();
			message.PutByte(KIND, kind);
			return message;
		}

		public static void WriteFrame(Stream stream, SFSObject message)
		{
			byte[] body = message.ToBinary().Bytes;
			ByteArray frame = new ByteArray();
			frame.WriteInt(body.Length);
			frame.WriteBytes(body);
			byte[] data = frame.Bytes;
			stream.Write(data, 0, data.Length);
			stream.Flush();
		}

		/// <summary>Reads one message; null when the stream ends cleanly between messages.</summary>
		public static SFSObject ReadFrame(Stream stream)
		{
			byte[] head = new byte[4];
			if (!readFully(stream, head, true))
			{
				return null;
			}
			int length = new ByteArray(head).ReadInt();
			if (length < 0 || length > MAX_FRAME)
			{
				throw new IOException("SFS frame of bad length " + length);
			}
			byte[] body = new byte[length];
			readFully(stream, body, false);
			return SFSObject.NewFromBinaryData(new ByteArray(body));
		}

		private static bool readFully(Stream stream, byte[] buffer, bool endAllowed)
		{
			int done = 0;
			while (done < buffer.Length)
			{
				int read = stream.Read(buffer, done, buffer.Length - done);
				if (read <= 0)
				{
					if (done == 0 && endAllowed)
					{
						return false;
					}
					throw new EndOfStreamException("SFS connection closed inside a message");
				}
				done += read;
			}
			return true;
		}
	}
}

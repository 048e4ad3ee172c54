using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using CommonNet;
using NetworkLibrary.Packet;
using UnityEngine;

namespace NetworkLibrary
{
	public class CConnectInfo
	{
		public string strName;
		public string strIP;
		public int iPort;
	}

	/// <summary>
	/// A client of one server: TCP to pConnectInfo, one frame a request, a reader thread queuing the
	/// replies, which GetPostProcessPacket hands out one a call. A frame is its length, then the
	/// sub-code, the number of the request it answers (0 for a server push) and the packet's fields
	/// (or the request's arguments) as JSON. A reply of sub-code 0 carries only a result: 0 is a
	/// plain acknowledgement, anything else an error packet for that request.
	/// </summary>
	public class CNetSocket
	{
		public CConnectInfo pConnectInfo = new CConnectInfo();
		// Time.time when the last reply was handed out.
		public float _fMoveTime;
		// Host: told of each request sent (its sub-code).
		public static Action<Enum> onSend;

		static readonly JsonSerializerOptions s_Json = new JsonSerializerOptions { IncludeFields = true };
		readonly Type m_PacketClass;
		readonly Queue<PKS_PACKET> m_Received = new Queue<PKS_PACKET>();
		readonly SortedDictionary<int, byte[]> m_Pending = new SortedDictionary<int, byte[]>();
		TcpClient m_Socket;
		NetworkStream m_Stream;
		int m_nSeq;
		byte[] m_ErrorPacket;

		protected CNetSocket(Type packetClass)
		{
			m_PacketClass = packetClass;
		}

		public bool Connect()
		{
			Disconnect();
			TcpClient socket = new TcpClient();
			try
			{
				socket.NoDelay = true;
				socket.Connect(pConnectInfo.strIP, pConnectInfo.iPort);
			}
			catch (SocketException)
			{
				socket.Close();
				return false;
			}
			lock (m_Received)
			{
				m_Socket = socket;
				m_Stream = socket.GetStream();
			}
			Thread reader = new Thread(Receive);
			reader.IsBackground = true;
			reader.Start(m_Stream);
			return true;
		}

		// Closes the connection and drops the replies not yet handed out; a failed request is kept.
		public void Disconnect()
		{
			lock (m_Received)
			{
				if (m_Socket != null)
					m_Socket.Close();
				m_Socket = null;
				m_Stream = null;
				m_Pending.Clear();
				m_Received.Clear();
			}
		}

		public PKS_PACKET GetPostProcessPacket()
		{
			lock (m_Received)
			{
				if (m_Received.Count == 0)
					return null;
				_fMoveTime = Time.time;
				return m_Received.Dequeue();
			}
		}

		// A request the server refused or the connection lost is kept as the error packet.
		public bool ExistsErrorPacket()
		{
			return m_ErrorPacket != null;
		}

		public void ResetErrorPacket()
		{
			m_ErrorPacket = null;
		}

		// True once every request sent has had its reply.
		public bool ExistLastPacket()
		{
			lock (m_Received)
				return m_Pending.Count == 0;
		}

		protected bool SendErrorPacket()
		{
			byte[] frame = m_ErrorPacket;
			if (frame == null)
				return false;
			m_ErrorPacket = null;
			return Write(frame);
		}

		protected bool Send(Enum sub, params object[] args)
		{
			onSend?.Invoke(sub);
			return Write(MakeFrame(Convert.ToInt32(sub), 0, JsonSerializer.SerializeToUtf8Bytes(args, s_Json)));
		}

		bool Write(byte[] frame)
		{
			lock (m_Received)
			{
				int seq = ++m_nSeq;
				BitConverter.GetBytes(seq).CopyTo(frame, 8);
				if (m_Stream != null)
				{
					try
					{
						m_Stream.Write(frame, 0, frame.Length);
						m_Pending[seq] = frame;
						return true;
					}
					catch (IOException) { }
					catch (ObjectDisposedException) { }
				}
				// Not connected: the request becomes the error packet and an error reply is queued.
				m_ErrorPacket = frame;
				m_Received.Enqueue(new PKS_PACKET { sError = (short)ErrorNum.FAIL_NETWORK });
				return false;
			}
		}

		void Receive(object state)
		{
			NetworkStream stream = (NetworkStream)state;
			try
			{
				byte[] frame;
				while ((frame = ReadFrame(stream)) != null)
				{
					int sub = BitConverter.ToInt32(frame, 0);
					PKS_PACKET packet = Decode(sub, frame);
					lock (m_Received)
					{
						if (m_Stream != stream)
							return;
						byte[] request;
						int seq = BitConverter.ToInt32(frame, 4);
						if (m_Pending.TryGetValue(seq, out request))
							m_Pending.Remove(seq);
						if (sub == 0 && packet.sError != 0)
							m_ErrorPacket = request;
						m_Received.Enqueue(packet);
					}
				}
			}
			catch (IOException) { }
			catch (ObjectDisposedException) { }
			catch (InvalidOperationException) { }   // closed by a disconnect between two reads
			lock (m_Received)
			{
				if (m_Stream != stream)
					return;
				m_Socket.Close();
				m_Socket = null;
				m_Stream = null;
				// The connection dropped: the oldest unanswered request becomes the error packet.
				foreach (byte[] request in m_Pending.Values)
				{
					m_ErrorPacket = request;
					m_Received.Enqueue(new PKS_PACKET { sError = (short)ErrorNum.FAIL_NETWORK });
					break;
				}
				m_Pending.Clear();
			}
		}

		PKS_PACKET Decode(int sub, byte[] frame)
		{
			string name = sub == 0 ? null : Enum.GetName(m_PacketClass.GetNestedType("SUB"), sub);
			Type type = name == null ? null : m_PacketClass.GetNestedType(name);
			PKS_PACKET packet = (PKS_PACKET)JsonSerializer.Deserialize(new ReadOnlySpan<byte>(frame, 8, frame.Length - 8), type ?? typeof(PKS_PACKET), s_Json);
			packet.m_nSUB = sub;
			return packet;
		}

		public static byte[] MakeFrame(int sub, int seq, byte[] body)
		{
			byte[] frame = new byte[12 + body.Length];
			BitConverter.GetBytes(8 + body.Length).CopyTo(frame, 0);
			BitConverter.GetBytes(sub).CopyTo(frame, 4);
			BitConverter.GetBytes(seq).CopyTo(frame, 8);
			body.CopyTo(frame, 12);
			return frame;
		}

		// The frame of a packet, its sub-code taken from the SUB member named like its class.
		public static byte[] MakeFrame(PKS_PACKET packet, int seq)
		{
			Type type = packet.GetType();
			int sub = type == typeof(PKS_PACKET) ? 0 : Convert.ToInt32(Enum.Parse(type.DeclaringType.GetNestedType("SUB"), type.Name));
			return MakeFrame(sub, seq, JsonSerializer.SerializeToUtf8Bytes(packet, type, s_Json));
		}

		// Reads one frame and returns it without its length (sub-code, number, body), or null at the end.
		public static byte[] ReadFrame(Stream stream)
		{
			byte[] head = ReadBytes(stream, 4);
			return head == null ? null : ReadBytes(stream, BitConverter.ToInt32(head, 0));
		}

		static byte[] ReadBytes(Stream stream, int count)
		{
			byte[] buffer = new byte[count];
			for (int read = 0, n; read < count; read += n)
				if ((n = stream.Read(buffer, read, count - read)) == 0)
					return null;
			return buffer;
		}
	}
}

// Stand-in for Microsoft SQL Server (not the real product): the server side of the integrated-security
// login. It answers the client's NTLM NEGOTIATE with a CHALLENGE and then accepts whoever answers it.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SqlServerStandIn
{
	internal static class Ntlm
	{
		private static readonly byte[] Signature = Encoding.ASCII.GetBytes("NTLMSSP\0");
		private static readonly byte[] NtlmOid = { 0x06, 0x0A, 0x2B, 0x06, 0x01, 0x04, 0x01, 0x82, 0x37, 0x02, 0x02, 0x0A };

		/// <summary>
		/// The client's flags that the challenge grants back: unicode, request target, sign, seal,
		/// NTLM, always sign, extended session security, version, 128-bit, key exchange, 56-bit.
		/// </summary>
		private const uint GrantedFlags = 0x1 | 0x4 | 0x10 | 0x20 | 0x200 | 0x8000 | 0x80000 | 0x02000000 | 0x20000000 | 0x40000000 | 0x80000000;
		private const uint TargetTypeServer = 0x20000, TargetInfo = 0x800000;

		/// <summary>
		/// Takes the client's first token (a bare NTLM NEGOTIATE or one inside an SPNEGO
		/// NegTokenInit) and returns the CHALLENGE in the same wrapping.
		/// </summary>
		public static byte[] Challenge(byte[] negotiate)
		{
			int at = indexOf(negotiate, Signature);
			if (at < 0 || BitConverter.ToInt32(negotiate, at + 8) != 1)
				throw new InvalidDataException("The integrated-security token holds no NTLM NEGOTIATE message");
			uint flags = BitConverter.ToUInt32(negotiate, at + 12) & GrantedFlags | TargetTypeServer | TargetInfo;

			byte[] target = Encoding.Unicode.GetBytes(Environment.MachineName.ToUpperInvariant());
			MemoryStream info = new MemoryStream();
			foreach (ushort id in new ushort[] { 2, 1, 4, 3 })
				avPair(info, id, target);
			avPair(info, 7, BitConverter.GetBytes(DateTime.UtcNow.ToFileTimeUtc()));
			avPair(info, 0, new byte[0]);

			byte[] challenge = new byte[8];
			using (RandomNumberGenerator random = RandomNumberGenerator.Create())
				random.GetBytes(challenge);
			MemoryStream m = new MemoryStream();
			BinaryWriter w = new BinaryWriter(m);
			w.Write(Signature);
			w.Write(2);
			w.Write((ushort)target.Length);
			w.Write((ushort)target.Length);
			w.Write(56);
			w.Write(flags);
			w.Write(challenge);
			w.Write(0L);
			w.Write((ushort)info.Length);
			w.Write((ushort)info.Length);
			w.Write(56 + target.Length);
			w.Write(new byte[] { 6, 1, 0xB1, 0x1D, 0, 0, 0, 15 });
			w.Write(target);
			w.Write(info.ToArray());
			byte[] message = m.ToArray();
			if (at == 0)
				return message;

			// SPNEGO NegTokenResp: accept-incomplete, supported mechanism NTLM, the challenge.
			return der(0xA1, der(0x30,
				der(0xA0, new byte[] { 0x0A, 0x01, 0x01 }),
				der(0xA1, NtlmOid),
				der(0xA2, der(0x04, message))));
		}

		private static void avPair(MemoryStream info, ushort id, byte[] value)
		{
			info.Write(BitConverter.GetBytes(id), 0, 2);
			info.Write(BitConverter.GetBytes((ushort)value.Length), 0, 2);
			info.Write(value, 0, value.Length);
		}

		private static byte[] der(byte tag, params byte[][] parts)
		{
			MemoryStream content = new MemoryStream();
			foreach (byte[] part in parts)
				content.Write(part, 0, part.Length);
			int n = (int)content.Length;
			MemoryStream m = new MemoryStream();
			m.WriteByte(tag);
			if (n < 0x80)
				m.WriteByte((byte)n);
			else if (n < 0x100)
				m.Write(new byte[] { 0x81, (byte)n }, 0, 2);
			else
				m.Write(new byte[] { 0x82, (byte)(n >> 8), (byte)n }, 0, 3);
			content.WriteTo(m);
			return m.ToArray();
		}

		private static int indexOf(byte[] data, byte[] pattern)
		{
			for (int i = 0; i + pattern.Length <= data.Length; i++)
			{
				int j = 0;
				while (j < pattern.Length && data[i + j] == pattern[j])
					j++;
				if (j == pattern.Length)
					return i;
			}
			return -1;
		}
	}
}

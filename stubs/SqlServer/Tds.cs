// Stand-in for Microsoft SQL Server (not the real product): TDS token encoding of results and the
// decoding of RPC parameter values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SqlServerStandIn
{
	/// <summary>
	/// Builds a reply token stream (little-endian, as TDS has it).
	/// </summary>
	internal sealed class TdsWriter
	{
		public const byte Done_ = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF, ErrorToken = 0xAA;
		public const int DoneMore = 0x1, DoneError = 0x2, DoneCount = 0x10, DoneAttention = 0x20;
		public const int CmdSelect = 0xC1, CmdInsert = 0xC3;

		/// <summary>
		/// SQL_Latin1_General_CP1_CI_AS.
		/// </summary>
		public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

		private static readonly DateTime BaseDate = new DateTime(1900, 1, 1);

		private readonly MemoryStream m_Data = new MemoryStream();

		public byte[] ToArray()
		{
			return m_Data.ToArray();
		}

		public void Byte(int value)
		{
			m_Data.WriteByte((byte)value);
		}

		public void Bytes(byte[] value)
		{
			m_Data.Write(value, 0, value.Length);
		}

		public void UShort(int value)
		{
			Bytes(BitConverter.GetBytes((ushort)value));
		}

		public void Int(int value)
		{
			Bytes(BitConverter.GetBytes(value));
		}

		public void Long(long value)
		{
			Bytes(BitConverter.GetBytes(value));
		}

		public void BVarChar(string value)
		{
			Byte(value.Length);
			Bytes(Encoding.Unicode.GetBytes(value));
		}

		public void EnvChange(int type, string newValue, string oldValue)
		{
			EnvChange(type, Encoding.Unicode.GetBytes(newValue), Encoding.Unicode.GetBytes(oldValue), 2);
		}

		public void EnvChange(int type, byte[] newValue, byte[] oldValue)
		{
			EnvChange(type, newValue, oldValue, 1);
		}

		/// <summary>
		/// B_VARCHAR values count characters, B_VARBYTE values count bytes.
		/// </summary>
		private void EnvChange(int type, byte[] newValue, byte[] oldValue, int unit)
		{
			Byte(0xE3);
			UShort(3 + newValue.Length + oldValue.Length);
			Byte(type);
			Byte(newValue.Length / unit);
			Bytes(newValue);
			Byte(oldValue.Length / unit);
			Bytes(oldValue);
		}

		/// <summary>
		/// ERROR or INFO token; SqlClient raises a SqlException for an ERROR of class 11 or more.
		/// </summary>
		public void Message(byte token, int number, int severity, string text)
		{
			byte[] textBytes = Encoding.Unicode.GetBytes(text);
			byte[] server = Encoding.Unicode.GetBytes("SQLSTANDIN");
			// The state byte and the line number are always 1 and no procedure name is sent,
			// whereas SQL Server reports the error's own state, procedure and batch line.
			Byte(token);
			UShort(4 + 1 + 1 + 2 + textBytes.Length + 1 + server.Length + 1 + 4);
			Int(number);
			Byte(1);
			Byte(severity);
			UShort(text.Length);
			Bytes(textBytes);
			Byte(server.Length / 2);
			Bytes(server);
			Byte(0);
			Int(1);
		}

		public void Done(byte token, int status, int command, long rows)
		{
			Byte(token);
			UShort(status);
			UShort(command);
			Long(rows);
		}

		public void ReturnStatus(int value)
		{
			Byte(0x79);
			Int(value);
		}

		public void ColumnMetadata(IList<Column> columns)
		{
			Byte(0x81);
			UShort(columns.Count);
			foreach (Column c in columns)
			{
				// Every column goes out with user type 0 and flags 1 (nullable only), unlike SQL
				// Server, which sets these flags from the column's definition, such as
				// nullability, identity and updatability.
				Int(0);
				UShort(1);
				Byte(c.Type);
				// A decimal column always announces a 17-byte length and a non-max nvarchar or
				// varbinary column 8000 bytes, unlike SQL Server, which derives the length from
				// the declared precision or size.
				if (c.Type == Column.Decimal)
					Bytes(new byte[] { 17, c.Precision, c.Scale });
				else if (c.Type == Column.NVarChar || c.Type == Column.VarBinary)
					UShort(c.Plp ? 0xFFFF : 8000);
				else
					Byte(c.Length);
				if (c.Type == Column.NVarChar)
					Bytes(Collation);
				BVarChar(c.Name);
			}
		}

		public void Row(IList<Column> columns, object[] values)
		{
			Byte(0xD1);
			for (int i = 0; i < columns.Count; i++)
				Value(columns[i], values[i]);
		}

		private void Value(Column c, object v)
		{
			bool isNull = v == null || v is DBNull;
			if (c.Type == Column.NVarChar || c.Type == Column.VarBinary)
			{
				byte[] data = isNull ? null : c.Type == Column.VarBinary ? (byte[])v : Encoding.Unicode.GetBytes(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture));
				if (!c.Plp)
				{
					UShort(isNull ? 0xFFFF : data.Length);
					if (!isNull)
						Bytes(data);
				}
				else if (isNull)
					Long(-1);
				else
				{
					Long(data.Length);
					if (data.Length > 0)
					{
						Int(data.Length);
						Bytes(data);
					}
					Int(0);
				}
				return;
			}
			if (isNull)
			{
				Byte(0);
				return;
			}
			switch (c.Type)
			{
				case Column.Bit:
					Byte(1);
					Byte(Convert.ToBoolean(v) ? 1 : 0);
					break;
				case Column.Float:
					Byte(c.Length);
					Bytes(c.Length == 4 ? BitConverter.GetBytes(Convert.ToSingle(v)) : BitConverter.GetBytes(Convert.ToDouble(v)));
					break;
				case Column.Guid:
					Byte(16);
					Bytes(((Guid)v).ToByteArray());
					break;
				case Column.DateTime:
					DateTime d = (DateTime)v;
					long ticks = (long)Math.Round((d - d.Date).Ticks * 300.0 / TimeSpan.TicksPerSecond);
					Byte(8);
					Int((int)(d.Date - BaseDate).TotalDays);
					Int((int)ticks);
					break;
				case Column.Decimal:
					decimal scaled = decimal.Truncate(Math.Round(Convert.ToDecimal(v), c.Scale) * (decimal)Math.Pow(10, c.Scale));
					int[] bits = decimal.GetBits(Math.Abs(scaled));
					Byte(17);
					Byte(scaled < 0 ? 0 : 1);
					Int(bits[0]);
					Int(bits[1]);
					Int(bits[2]);
					Int(0);
					break;
				default:
					Byte(c.Length);
					long n = Convert.ToInt64(v);
					for (int i = 0; i < c.Length; i++)
						Byte((int)(n >> (8 * i)));
					break;
			}
		}
	}

	/// <summary>
	/// A result column, typed from the .NET type MySqlConnector reads for it.
	/// </summary>
	internal sealed class Column
	{
		public const byte Int = 0x26, Bit = 0x68, Float = 0x6D, Decimal = 0x6A, DateTime = 0x6F, Guid = 0x24,
			NVarChar = 0xE7, VarBinary = 0xA5;

		public string Name;
		public byte Type;
		public byte Length;
		public byte Precision;
		public byte Scale;
		public bool Plp;

		/// <summary>
		/// size is the column's size in characters or bytes, or -1 when unknown; strings and byte
		/// arrays beyond 4000 characters or 8000 bytes become nvarchar(max) and varbinary(max).
		/// </summary>
		public Column(string name, Type type, int size, int? precision, int? scale)
		{
			Name = name;
			TypeCode code = System.Type.GetTypeCode(type);
			switch (code)
			{
				case TypeCode.Boolean: Type = Bit; Length = 1; break;
				case TypeCode.Byte: Type = Int; Length = 1; break;
				case TypeCode.SByte:
				case TypeCode.Int16: Type = Int; Length = 2; break;
				case TypeCode.UInt16:
				case TypeCode.Int32: Type = Int; Length = 4; break;
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64: Type = Int; Length = 8; break;
				case TypeCode.Single: Type = Float; Length = 4; break;
				case TypeCode.Double: Type = Float; Length = 8; break;
				case TypeCode.DateTime: Type = DateTime; Length = 8; break;
				case TypeCode.Decimal:
					Type = Decimal;
					Precision = (byte)Math.Min(38, Math.Max(1, precision ?? 38));
					Scale = (byte)Math.Min(Precision, Math.Min(28, scale ?? 0));
					break;
				default:
					if (type == typeof(System.Guid))
					{
						Type = Guid;
						Length = 16;
					}
					else
					{
						Type = type == typeof(byte[]) ? VarBinary : NVarChar;
						Plp = size < 0 || size > (Type == VarBinary ? 8000 : 4000);
					}
					break;
			}
		}
	}

	/// <summary>
	/// Reads a request: LOGIN7 strings and RPC parameters.
	/// </summary>
	internal sealed class TdsReader
	{
		private static readonly DateTime BaseDate = new DateTime(1900, 1, 1);

		private readonly byte[] m_Data;
		private int m_Position;

		public TdsReader(byte[] data, int position)
		{
			m_Data = data;
			m_Position = position;
		}

		public bool AtEnd
		{
			get { return m_Position >= m_Data.Length; }
		}

		public byte Byte()
		{
			return m_Data[m_Position++];
		}

		public byte[] Bytes(int count)
		{
			byte[] result = new byte[count];
			Buffer.BlockCopy(m_Data, m_Position, result, 0, count);
			m_Position += count;
			return result;
		}

		public int UShort()
		{
			m_Position += 2;
			return BitConverter.ToUInt16(m_Data, m_Position - 2);
		}

		public int Int()
		{
			m_Position += 4;
			return BitConverter.ToInt32(m_Data, m_Position - 4);
		}

		public long Long()
		{
			m_Position += 8;
			return BitConverter.ToInt64(m_Data, m_Position - 8);
		}

		public string UnicodeString(int chars)
		{
			return Encoding.Unicode.GetString(Bytes(chars * 2));
		}

		public string BVarChar()
		{
			return UnicodeString(Byte());
		}

		/// <summary>
		/// A LOGIN7 string named by its offset/length pair at the given position.
		/// </summary>
		public string LoginString(int field)
		{
			return Encoding.Unicode.GetString(m_Data, BitConverter.ToUInt16(m_Data, field), BitConverter.ToUInt16(m_Data, field + 2) * 2);
		}

		/// <summary>
		/// Reads TYPE_INFO and the value that follows it, as a .NET value (DBNull for NULL).
		/// </summary>
		public object TypedValue()
		{
			byte type = Byte();
			switch (type)
			{
				case 0x1F: return DBNull.Value;
				case 0x30: return fixedValue(type, 1);
				case 0x32: return fixedValue(type, 1);
				case 0x34: return fixedValue(type, 2);
				case 0x38: return fixedValue(type, 4);
				case 0x7F: return fixedValue(type, 8);
				case 0x3B: return fixedValue(type, 4);
				case 0x3E: return fixedValue(type, 8);
				case 0x3A: return fixedValue(type, 4);
				case 0x3D: return fixedValue(type, 8);
				case 0x3C: return fixedValue(type, 8);
				case 0x7A: return fixedValue(type, 4);
				case 0x24: case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F:
					Byte();
					int length = Byte();
					return length == 0 ? (object)DBNull.Value : fixedValue(type, length);
				case 0x6A: case 0x6C:
					Byte();
					Byte();
					int scale = Byte();
					int size = Byte();
					if (size == 0)
						return DBNull.Value;
					bool positive = Byte() == 1;
					byte[] digits = new byte[16];
					Buffer.BlockCopy(Bytes(size - 1), 0, digits, 0, size - 1);
					return new decimal(BitConverter.ToInt32(digits, 0), BitConverter.ToInt32(digits, 4), BitConverter.ToInt32(digits, 8), !positive, (byte)scale);
				case 0x28:
					return Byte() == 0 ? (object)DBNull.Value : new DateTime(1, 1, 1).AddDays(date());
				case 0x29: case 0x2A: case 0x2B:
					int timeScale = Byte();
					int valueLength = Byte();
					if (valueLength == 0)
						return DBNull.Value;
					long time = 0;
					int timeLength = timeScale <= 2 ? 3 : timeScale <= 4 ? 4 : 5;
					for (int i = 0; i < timeLength; i++)
						time |= (long)Byte() << (8 * i);
					long ticks = time * (long)Math.Pow(10, 7 - timeScale);
					if (type == 0x29)
						return new TimeSpan(ticks);
					DateTime result = new DateTime(1, 1, 1).AddDays(date()).AddTicks(ticks);
					// The offset is read and dropped, so a datetimeoffset parameter arrives as a
					// DateTime of its UTC time, while SQL Server keeps the offset with the value.
					if (type == 0x2B)
						UShort();
					return result;
				case 0xA5: case 0xAD: case 0xA7: case 0xAF: case 0xE7: case 0xEF:
					int maxLength = UShort();
					bool unicode = type == 0xE7 || type == 0xEF, text = unicode || type == 0xA7 || type == 0xAF;
					// The five collation bytes are skipped, and varchar text is always read as
					// ISO-8859-1, whereas SQL Server decodes non-Unicode text by the code page of
					// the parameter's collation.
					if (text)
						Bytes(5);
					byte[] data;
					if (maxLength == 0xFFFF)
						data = plp();
					else
					{
						int n = UShort();
						data = n == 0xFFFF ? null : Bytes(n);
					}
					return bytesValue(data, text, unicode);
				case 0x22: case 0x23: case 0x63:
					Int();
					if (type != 0x22)
						Bytes(5);
					int count = Int();
					return bytesValue(count == -1 ? null : Bytes(count), type != 0x22, type == 0x63);
				default:
					// Parameter types outside this list, such as xml, sql_variant or table-valued
					// parameters, raise InvalidDataException here, while SQL Server accepts them.
					throw new InvalidDataException("RPC parameter type 0x" + type.ToString("X2") + " is not served");
			}
		}

		private int date()
		{
			byte[] b = Bytes(3);
			return b[0] | b[1] << 8 | b[2] << 16;
		}

		private byte[] plp()
		{
			if (Long() == -1)
				return null;
			MemoryStream data = new MemoryStream();
			for (int chunk = Int(); chunk != 0; chunk = Int())
				data.Write(Bytes(chunk), 0, chunk);
			return data.ToArray();
		}

		private static object bytesValue(byte[] data, bool text, bool unicode)
		{
			if (data == null)
				return DBNull.Value;
			if (!text)
				return data;
			return unicode ? Encoding.Unicode.GetString(data) : Encoding.GetEncoding(28591).GetString(data);
		}

		/// <summary>
		/// Fixed-length values by type and length: integers, bit, floats, money, datetimes, guid.
		/// </summary>
		private object fixedValue(byte type, int length)
		{
			switch (type)
			{
				case 0x32: case 0x68:
					return Byte() != 0;
				case 0x3B: case 0x3E: case 0x6D:
					return length == 4 ? (object)BitConverter.ToSingle(Bytes(4), 0) : BitConverter.ToDouble(Bytes(8), 0);
				case 0x3C: case 0x7A: case 0x6E:
					long money = length == 4 ? Int() : ((long)Int() << 32) | (uint)Int();
					return money / 10000m;
				case 0x3A: case 0x3D: case 0x6F:
					if (length == 4)
						return BaseDate.AddDays(UShort()).AddMinutes(UShort());
					int days = Int();
					return BaseDate.AddDays(days).AddTicks((long)Math.Round((uint)Int() * (double)TimeSpan.TicksPerSecond / 300));
				case 0x24:
					return new Guid(Bytes(16));
				default:
					switch (length)
					{
						case 1: return Byte();
						case 2: return (short)UShort();
						case 4: return Int();
						default: return Long();
					}
			}
		}
	}
}

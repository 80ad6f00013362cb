using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace RalraTra.Basic.Util
{
	/// <summary>
	/// RSA between two sides: the own key pair and the other side's public key, both as XML.
	/// </summary>
	public class RsaWrap
	{
		private readonly ByteEncoding _encoding;
		private readonly string _ownKeyXml;
		private readonly string _otherKeyXml;

		public RsaWrap(ByteEncoding encoding, string ownKeyXml, string otherKeyXml)
		{
			_encoding = encoding;
			_ownKeyXml = ownKeyXml;
			_otherKeyXml = otherKeyXml;
		}

		/// <summary>
		/// Verifies sign (SHA256) over data with the other side's public key; only verified data is
		/// decrypted with the own private key, block by block, and returned as UTF-8 text.
		/// </summary>
		public string DecryptFromOtherSigned(string data, string sign, out bool verified)
		{
			byte[] bytes = Decode(data);
			using (var other = new RSACryptoServiceProvider())
			{
				other.FromXmlString(_otherKeyXml);
				verified = other.VerifyData(bytes, "SHA256", Decode(sign));
			}
			if (!verified)
				return string.Empty;
			using (var own = new RSACryptoServiceProvider())
			{
				own.FromXmlString(_ownKeyXml);
				int block = own.KeySize / 8;
				var plain = new List<byte>();
				for (int i = 0; i < bytes.Length; i += block)
					plain.AddRange(own.Decrypt(bytes.Skip(i).Take(block).ToArray(), false));
				return Encoding.UTF8.GetString(plain.ToArray());
			}
		}

		private byte[] Decode(string text)
		{
			switch (_encoding)
			{
				case ByteEncoding.Base64:
					return Convert.FromBase64String(text);
				default:
					throw new NotSupportedException(_encoding.ToString());
			}
		}
	}
}

using System;
using System.Security.Cryptography;
using System.Text;

namespace App.Diagram
{
	/// <summary>
	/// A short, stable fingerprint of a GUID: the first bytes of the SHA-256 hash of its bytes,
	/// so two GUIDs can be told apart at a glance.
	/// </summary>
	public static class GuidHasher
	{
		public enum HashFormat
		{
			Hex
		}

		/// <summary>
		/// The first byteCount bytes of the hash, in the given format (Hex: two upper-case digits
		/// a byte, so 3 bytes give 6 characters).
		/// </summary>
		public static string GetHash(Guid guid, int byteCount, HashFormat format)
		{
			byte[] hash;
			using (SHA256 sha = SHA256.Create())
			{
				hash = sha.ComputeHash(guid.ToByteArray());
			}
			StringBuilder text = new StringBuilder();
			for (int i = 0; i < Math.Min(byteCount, hash.Length); i++)
			{
				text.Append(hash[i].ToString("X2"));
			}
			return text.ToString();
		}
	}
}

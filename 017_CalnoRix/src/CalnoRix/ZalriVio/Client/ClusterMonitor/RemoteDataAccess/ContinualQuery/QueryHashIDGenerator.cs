/*
 * Hashes the text from the wrapped generator with SHA-256 over its UTF-8 bytes, so every query ID
 * has the same fixed length whatever the query.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
	public class QueryHashIDGenerator : IIDGenerator<QueryParams, string>
	{
		private readonly IIDGenerator<QueryParams, string> _idGenerator;

		public QueryHashIDGenerator(IIDGenerator<QueryParams, string> idGenerator)
		{
			_idGenerator = idGenerator;
		}

		public string Create(QueryParams queryParams)
		{
			string queryID = _idGenerator.Create(queryParams);
			return ComputeSHA256Hash(queryID);
		}

		private static string ComputeSHA256Hash(string rawData)
		{
			using (SHA256 sha256 = SHA256.Create())
			{
				// The 32-byte digest always encodes to a 44-character Base64 string ending in one
				// '='.
				return Convert.ToBase64String(sha256.ComputeHash(Encoding.UTF8.GetBytes(rawData)));
			}
		}
	}
}

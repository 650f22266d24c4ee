/*
 * Packs a continual query's partition, query and driver IDs into one Base64 token and unpacks it
 * back into a QueryToken. For example, "p1", "q2", "d3" are joined as "p1:q2:d3", encoded as UTF-8
 * and then Base64. ReadToken reverses both steps.
 */
using System;
using System.Text;
using ProtoBuf;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.TokenGenerator
{
    [ProtoContract]
    public class QueryToken
    {
        public QueryToken(string partitionID, string queryID, string driverID)
        {
            PartitionID = partitionID;
            QueryID = queryID;
            DriverID = driverID;
        }

        /// <summary>
        /// The parameterless constructor lets protobuf-net create an instance before it fills the
        /// numbered members.
        /// </summary>
        public QueryToken()
        {

        }

        [ProtoMember(1)]
        public string PartitionID { get; set; }


        [ProtoMember(2)]
        public string QueryID { get; set; }

        [ProtoMember(3)]
        public string DriverID { get; set; }
    }

    public class QueryTokenGenerator : IQueryTokenGenerator
    {
        public QueryTokenGenerator()
        {
        }

        public string GenerateToken(string partitionID, string queryID, string driverID)
        {
            string query = partitionID + ":" + queryID + ":" + driverID;
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(query));
        }

        public QueryToken ReadToken(string base64Token)
        {
            byte[] base64EncodedBytes = Convert.FromBase64String(base64Token);
            // The text is split on ':', so any ID that itself contains a colon yields more than
            // three parts and is rejected below. Input that is not valid Base64 already throws
            // FormatException in FromBase64String.
            string[] token = Encoding.UTF8.GetString(base64EncodedBytes).Split(':');       
            if(token.Length != 3)
            {
                throw new FormatException("Invalid base64Token format");
            }
            return new QueryToken(token[0], token[1], token[2]);
        }

        public string GenerateToken(QueryToken queryToken)
        {
            return GenerateToken(queryToken.PartitionID, queryToken.QueryID, queryToken.DriverID);
        }
    }
}

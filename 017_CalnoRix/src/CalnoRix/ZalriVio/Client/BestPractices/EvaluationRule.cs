/*
 * A configuration item carrying an index, rule XML text and a score code, keyed by its Id exactly
 * as stored, so a null Id gives a null key.
 */
using CalnoRix.Configuration;
using System;

namespace CalnoRix.ZalriVio.Client.BestPractices
{
	public class EvaluationRule : IKeyedItem
	{
		public EvaluationRule()
		{
		}

		[ConfigAttribute]
		public string Id { get; set; }
		[ConfigAttribute]
		public int Index { get; set; }
		[ConfigAttribute]
		public string EvaluationRulesXML { get; set; }
		[ConfigAttribute]
		public int ScoreCode { get; set; }

		public string GetKey()
		{
			return this.Id;
		}
	}
}

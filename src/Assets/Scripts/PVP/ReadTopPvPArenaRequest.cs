/*
 * The arena top-list request and its answer; status 0 marks a usable answer.
 */
using System.Collections.Generic;

namespace BraroTo.Data
{
	public class ReadTopPvPArenaRequest
	{
		public string userId;
	}

	public class ReadTopPvPArenaResponse
	{
		public int status;
		public List<PvPArenaRecord> records;
		public int rank;
	}
}

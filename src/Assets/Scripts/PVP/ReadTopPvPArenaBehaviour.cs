using System;
using System.Collections.Generic;
using AbiClientLib.Request;
using BraroTo.Data;

namespace BraroTo
{
	// Reads the PvP arena's top players from the game server; the callback gets them and the player's rank ("--" off the list),
	// or null when the server cannot answer.
	public class ReadTopPvPArenaBehaviour : RequestBehaviour<ReadTopPvPArenaRequest, ReadTopPvPArenaResponse>
	{
		private Action<List<PvPArenaRecord>, string> result;

		public void Request(string userId, Action<List<PvPArenaRecord>, string> result)
		{
			// One callback at a time: a second Request before the answer replaces the first one's.
			this.result = result;
			ReadTopPvPArenaRequest request = new ReadTopPvPArenaRequest();
			request.userId = userId;
			PostRequest(request);
		}

		public override void OnError(string error)
		{
			base.OnError(error);
			result.Invoke(null, null);
		}

		public override void Process(ReadTopPvPArenaResponse data)
		{
			if (data != null && data.status == 0)
			{
				// A rank of 0 or less shows as "--". A status other than 0 gives nulls, as an
				// error does.
				result.Invoke(data.records, data.rank > 0 ? data.rank.ToString() : "--");
			}
			else
			{
				result.Invoke(null, null);
			}
		}
	}
}

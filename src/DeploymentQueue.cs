using System;

/// <summary>
/// The build queue (Game.M.buildQueue) as the deploy panel and the editor list it. buildQueueTime
/// counts the days until a unit arrives; a unit arrives when it is below 1, and 99999 marks a
/// reserve unit with no date.
/// </summary>
public static class DeploymentQueue
{
	private const int Reserve = 99999;

	/// <summary>
	/// Units ready to deploy in the queues of the countries that move on this side.
	/// </summary>
	public static int Count(int side)
	{
		int count = 0;
		for (int c = 0; c < Game.M.maxCountries; c++)
		{
			if (Game.M.country[c].IsItMyTurn(side))
			{
				foreach (Unit u in Game.M.buildQueue[c])
				{
					if (u.MayDeploy())
					{
						count++;
					}
				}
			}
		}
		return count;
	}

	/// <summary>
	/// At the end of the side's turn its queued units come one turn (daysPerTurn) nearer.
	/// </summary>
	public static void Advance(int side)
	{
		for (int c = 0; c < Game.M.maxCountries; c++)
		{
			if (Game.M.country[c].IsItMyTurn(side))
			{
				foreach (Unit u in Game.M.buildQueue[c])
				{
					if (u.buildQueueTime > 0 && u.buildQueueTime < Reserve)
					{
						u.buildQueueTime = Math.Max(0, u.buildQueueTime - Game.M.daysPerTurn);
					}
				}
			}
		}
	}

	private static string Arrival(Unit u)
	{
		if (u.MayDeploy())
		{
			return "Ready";
		}
		return u.buildQueueTime >= Reserve ? "Reserve" : Game.M.gameNowDate.AddDays(u.buildQueueTime).ToString("MMM d, yyyy");
	}

	/// <summary>
	/// The names in queue order, after pad (room for the unit icon).
	/// </summary>
	public static string[] OrderName(int country, string pad)
	{
		return Game.M.buildQueue[country].ConvertAll(u => pad + u.name).ToArray();
	}

	public static string[] OrderHealth(int country)
	{
		return Game.M.buildQueue[country].ConvertAll(u => u.IsConstructionBranch() ? string.Empty : u.HealthNameWithMax()).ToArray();
	}

	public static string[] OrderTime(int country)
	{
		return Game.M.buildQueue[country].ConvertAll(Arrival).ToArray();
	}

	/// <summary>
	/// The editor's one-line rows: name and arrival.
	/// </summary>
	public static string[] OrderEditor(int country)
	{
		return Game.M.buildQueue[country].ConvertAll(u => Utility.String(u.name, "  ", Arrival(u))).ToArray();
	}
}

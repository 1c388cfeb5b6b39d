// Stand-in for the Nextpeer SDK (multiplayer tournaments): supported; launching the dashboard starts a tournament, it keeps the score last reported in it; reporting it over (or forfeiting) ends it and returns to the game.
using System;

public class NPGameSettings
{
}

public class NPTournamentStartDataContainer
{
}

public static class Nextpeer
{
    static bool inTournament;
    // The player's score as last reported to the tournament.
    static uint score;

    public static event Action DashboardWillAppear;
    public static event Action DashboardDidAppear;
    public static event Action DashboardDidDisappear;
    public static event Action DashboardDidReturnToGame;
    public static event Action<NPTournamentStartDataContainer> WillTournamentStartWithDetails;
    public static event Action<NPTournamentStartDataContainer> DidTournamentStartWithDetails;
    public static event Action DidTournamentEnd;

    public static void Init(string gameKey, NPGameSettings settings)
    {
    }

    public static bool IsNextpeerSupported()
    {
        return true;
    }

    public static bool IsCurrentlyInTournament()
    {
        return inTournament;
    }

    // The dashboard opens, the player picks a tournament, and the dashboard closes as it starts.
    public static void LaunchDashboard()
    {
        DashboardWillAppear?.Invoke();
        DashboardDidAppear?.Invoke();
        NPTournamentStartDataContainer details = new NPTournamentStartDataContainer();
        WillTournamentStartWithDetails?.Invoke(details);
        inTournament = true;
        score = 0;
        DashboardDidDisappear?.Invoke();
        DidTournamentStartWithDetails?.Invoke(details);
    }

    // The score goes to the opponents, of which there are none here; the tournament keeps it.
    public static void ReportScoreForCurrentTournament(uint newScore)
    {
        if (inTournament)
        {
            score = newScore;
        }
    }

    public static void ReportControlledTournamentOverWithScore(uint finalScore)
    {
        ReportScoreForCurrentTournament(finalScore);
        EndTournament();
    }

    public static void ReportForfeitForCurrentTournament()
    {
        EndTournament();
    }

    // The dashboard shows the result, then the player goes back to the game.
    static void EndTournament()
    {
        if (!inTournament)
        {
            return;
        }
        inTournament = false;
        DidTournamentEnd?.Invoke();
        DashboardWillAppear?.Invoke();
        DashboardDidAppear?.Invoke();
        DashboardDidReturnToGame?.Invoke();
    }
}

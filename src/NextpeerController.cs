/*
 * Keeps one persistent controller that initialises Nextpeer with the game key and maps dashboard
 * and tournament events onto the UI loading flag. Its static methods wrap Nextpeer calls for
 * launching the dashboard and reporting scores.
 */
using UnityEngine;

public class NextpeerController : MonoBehaviour
{
    private static NextpeerController _instance;


    string gameKey = "YOUR_NEXTPEER_GAME_KEY";

    #region PublicMethods
    public static NextpeerController Instance
    {
        get
        {
            // Finds a controller in the scene on demand, so it can return one whose Awake has not
            // run yet.
            if (_instance == null)
            {
                _instance = FindObjectOfType<NextpeerController>();
            }

            return _instance;
        }
    }
    #endregion



    #region Private
    void Awake()
    {
        // _instance already equals this when Instance was read before Awake, and that case still
        // subscribes.
        if (_instance == null || _instance == this)
        {
            // The dashboard about to show or a tournament ending sets the loading flag; the
            // dashboard appearing, closing or returning to the game clears it, and so does a
            // tournament that has started.
            Nextpeer.DashboardWillAppear += ShowingLoading;
            Nextpeer.DidTournamentEnd += ShowingLoading;

            Nextpeer.DashboardDidAppear += HideLoading;
            Nextpeer.DashboardDidDisappear += HideLoading;
            Nextpeer.DashboardDidReturnToGame += HideLoading;
            
			Nextpeer.WillTournamentStartWithDetails += WillTournamentStartWithDetails;
			Nextpeer.DidTournamentStartWithDetails += DidTournamentStartWithDetails;

            _instance = this;
        }
        else if (Instance != this)
        {
            // A second controller is destroyed and returns before subscribing or initialising
            // again.
            GameObject.Destroy(this.gameObject);
            return;
        }


        if (Instance == null)
            return;
        Nextpeer.Init(gameKey, new NPGameSettings());
        // Keeps the controller and its event subscriptions across scene loads.
        DontDestroyOnLoad(this.gameObject);
    }

    void WillTournamentStartWithDetails(NPTournamentStartDataContainer np)
    {
        ShowingLoading();
    }

    void DidTournamentStartWithDetails(NPTournamentStartDataContainer np)
    {
        HideLoading();
    }

    void ShowingLoading()
    {
        UIController.IsLoading = true;
    }

    void HideLoading()
    {
        UIController.IsLoading = false;
    }

    void OnDestroy()
    {
        // Clearing the static lets Instance look up a replacement; a destroyed duplicate leaves
        // the live controller in place.
        if (_instance == this)
            _instance = null;
    }
    #endregion






    #region PublicMethods
    public static bool IsSupport
    {
        get
        {
            return Nextpeer.IsNextpeerSupported();
        }
    }

    public static bool IsInTournament
    {
        get
        {
            return Nextpeer.IsCurrentlyInTournament();
        }
    }
    public static void LaunchNextpeer()
    {
        if (!IsSupport)
        {
            return;
        }

        if (IsInTournament)
        {
            // Opening the dashboard during a tournament throws an exception rather than returning
            // quietly.
            throw new UnityException("Nextpeer IsCurrentlyInTournament => can't lauch dashboard during tournament!\t");
        }

        Nextpeer.LaunchDashboard();
    }

    public static void ReportCurrentPoint(uint newScore)
    {
        // Unlike OnDeath, this does not check IsSupport first.
        Nextpeer.ReportScoreForCurrentTournament(newScore);
    }

    public static void OnDeath(uint finalScore)
    {
        if (!IsSupport)
        {
            return;
        }
            
        Nextpeer.ReportControlledTournamentOverWithScore(finalScore);
    }
    #endregion
}

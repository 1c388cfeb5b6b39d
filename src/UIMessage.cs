using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


/// <summary>
/// Shared message box, shown either with Yes/No buttons or with a single OK button.
/// </summary>
public class UIMessage : UIDialog
{

    public GameObject panelYesNo;
    public GameObject panelOk;
    public UnityEngine.UI.Text message;
    Callback call;
    public static UIMessage instance;

    // Use this for initialization
    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
    }

    void OnEnable()
    {
        // Both panels start hidden; Show turns on the one that is needed.
        panelOk.SetActive(false);
        panelYesNo.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Show(Callback call, bool isYesNo, string message)
    {
        if (isYesNo)
        {
            panelYesNo.SetActive(true);
            this.call = call;
        }
        else
        {
            panelOk.SetActive(true);
            // An OK box with no callback drops whatever callback an earlier Show left behind.
            this.call = call;
        }


        this.message.text = message;
    }

    public void OnOkClick()
    {
        UIController.instance.HideDialog(name);
        if (call != null)
            call(true); //neu co callback thi day la ham click Ok
    }


    /// <summary>
    /// Yes leaves the box open; the callback is expected to hide it.
    /// </summary>
    public void OnYesClick()
    {
        call(true);
    }


    public void OnNoClicK()
    {
        call(false);
        UIController.instance.HideDialog(name);
    }
}

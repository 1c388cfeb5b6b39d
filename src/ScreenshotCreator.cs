using System;
using UnityEngine;

public class ScreenshotCreator : MonoBehaviour
{
    /// <summary>
    /// Both events start as empty delegates, so Invoke works with no subscribers, and removing a
    /// subscriber leaves the empty one in place.
    /// </summary>
    public static Action OnPreCapture = () => {};
    public static Action<Texture2D> OnPostCapture = (Texture2D _) => {};

    public bool debug;
    public bool autoApplyLogo = false;
    public bool autoResize = false;
    public bool useNativeSize = false;
    /// <summary>
    /// Målscreenshotets bredd
    /// </summary>
    public int targetWidth;

    private bool _isTaking = false;

    public Texture2D CurrentScreenshot {get; private set;}

    public Texture2D originalLogo;
    [SerializeField] private Texture2D logo;
    public int logoTargetWidth;
    public Vector2 logoPosition;

    public float alphaThreshold = 0.1f;

    void Start()
    {
        // Cleared so PemLogo builds its own scaled copy from originalLogo instead of using or
        // destroying the serialized reference.
        logo = null;
    }
    
    /// <summary>
    /// Applies the logo onto the current screenshot.
    /// </summary>
    private void PemLogo()
    {
        //  ~~ Logotypspecifik data ~~
        if (logo && logo.width != logoTargetWidth) Destroy(logo);
        // The scaled copy is rebuilt when missing or when logoTargetWidth changed.
        if (!logo)
        {
            if (!originalLogo) return;
            
            logo = new Texture2D(originalLogo.width, originalLogo.height, TextureFormat.RGBA32, true);
            logo.wrapMode = TextureWrapMode.Repeat;
            logo.SetPixels(originalLogo.GetPixels());
            ARCResize(
                logo, // tex
                logoTargetWidth // newWidth
            );
        }
        if (!logo) return;

        //  ~~ Målbildsspecifik data ~~
        if (!CurrentScreenshot) return;
        int sW = CurrentScreenshot.width, // texW
            sH = CurrentScreenshot.height; // texH
        int lW = logo.width,
            lH = logo.height;

        //  ~~ Applicera   lägg på    skriv på   textur ~~ //
        int Px = Mathf.RoundToInt(logoPosition.x), Py = Mathf.RoundToInt(logoPosition.y);
        // Rounded position is written back so the inspector shows the pixel offset actually used.
        logoPosition.x = Px;
        logoPosition.y = Py;
        // * Foreach pixel in logo
        for (int x = Px, lx = 0; x < sW && lx < lW; x++, lx ++) {
            for (int y = Py, ly = 0; y < sH && ly < lH; y++, ly ++) {
                Color col = logo.GetPixel(lx, ly);
                // * Is transparent
                if (col.a <= alphaThreshold) {
                }
                else {
                    // Pixels at or below alphaThreshold are skipped; the rest overwrite the
                    // screenshot without blending.
                    CurrentScreenshot.SetPixel(x, y, col);
                }
            }
        }
        // One Apply after all SetPixel calls uploads the changes to the GPU.
        CurrentScreenshot.Apply();
    }

    /// <summary>
    /// Resizes a texture, in some cases, can't make much magic...
    /// </summary>
    private void ARCResize(Texture2D tex, int newWidth)
    {
        if (!tex) return;
        if (!autoApplyLogo && !autoResize) return;
        
        int origWidth = tex.width;
        if (origWidth == newWidth) return; // * Skip if the texture does not need to be scaled!
        int origHeight = tex.height;

        // * Target height of the processed tex...
        int targetHeight = Mathf.RoundToInt(
            origHeight * (1f/*  ---  ---  */ / origWidth) *  // + Percent of the unit as the ratio between tex width and height
            newWidth// + Multiply with target width to normalize the units
        );

        TextureScale.Point(tex, newWidth, targetHeight);
    }


    
    //  ~~  ~~  ~~ PUBLIC FUNCTIONALITY BELOW  ~~  ~~  ~~ //
    
    /// <summary>Free the texture from VRAM!</summary>
    public void Delete()
    {
        // A destroyed texture tests false here, so repeated calls do nothing.
        if (CurrentScreenshot) Destroy(CurrentScreenshot);
    }

    /// <summary>
    /// Takes a screenshot once, processes it and applies an optional logo.
    /// </summary>
    /// <param name="callback">
    /// A function which will be invoked as soon as the screenshot has been
    /// processed.
    /// </param>
    public void Capture(Action<Texture2D> callback = null)
    {
        // Ignores new requests until OnScreenshotTaken resets the flag.
        if (_isTaking) return;

        _isTaking = true;

        // - Invoke PreCapture
        OnPreCapture.Invoke();

        ScreenshotHelper.TakeScreenshot(
            this,
            OnScreenshotTaken,
            callback
        );
    }

    /// <summary>
    /// Å, invoked when it finishes reading the screen
    /// </summary>
    private void OnScreenshotTaken(Texture2D tex)
    {
        CurrentScreenshot = tex;

        if (autoResize && !useNativeSize)
        {
            ARCResize(CurrentScreenshot, targetWidth);
        }

        // Logo errors are swallowed so PostCapture still fires and _isTaking is reset; otherwise
        // every later Capture would be ignored.
        try
        {
            if (autoApplyLogo) PemLogo();
        }
        catch (System.Exception)
        {
        }

        //- Invoke PostCapture
        OnPostCapture.Invoke(tex);
        _isTaking = false;
    }
}

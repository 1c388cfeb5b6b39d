using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Behaviour to preview screenshot from the creator component.
/// </summary>
public class ScreenshotPreview : MonoBehaviour
{
    public ScreenshotCreator creator;
    public Transform previewContainer;
    /// <summary>
    /// Preview of the captured screenshot.
    /// </summary>
    public RawImage preview;

    /// <summary>
    /// The events are static, so this runs before a capture from any creator.
    /// </summary>
    private void OnPreCaptureScreenshot()
    {
        // * Delete the old screenshot if exists.
        if (creator) creator.Delete();
        
        // * Disable container for aesthetic purpose
        if (previewContainer) previewContainer.gameObject.SetActive(false);
    }

    /// <summary>
    /// The container is shown only when a texture arrived.
    /// </summary>
    private void OnPostCaptureScreenshot(Texture2D tex)
    {
        // * Update preview with the new screenshot.
        if (preview) preview.texture = tex;

        // * Enable the container to show preview.
        if (previewContainer) previewContainer.gameObject.SetActive(tex != null);
    }

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps handlers from piling up across
    /// re-enables; a screenshot taken while disabled is shown at once.
    /// </summary>
    private void OnEnable()
    {
        //- Set methods to capture event callbacks.
        // * They will be called when the screenshot done with the camera.
        ScreenshotCreator.OnPreCapture += OnPreCaptureScreenshot;
        ScreenshotCreator.OnPostCapture += OnPostCaptureScreenshot;

        // * Update

        if (creator && creator.CurrentScreenshot) OnPostCaptureScreenshot(creator.CurrentScreenshot);
    }

    private void OnDisable()
    {
        // * Remove methods from the callbacks.
        ScreenshotCreator.OnPreCapture -= OnPreCaptureScreenshot;
        ScreenshotCreator.OnPostCapture -= OnPostCaptureScreenshot;
    }
}

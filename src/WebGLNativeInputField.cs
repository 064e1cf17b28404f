/*
 * InputField subclass that adds settings for a native dialog: the dialog kind, its title and its
 * button labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class WebGLNativeInputField : InputField
{
    public enum EDialogType
    {
        PromptPopup,
        OverlayHtml,
    }

    public string m_DialogTitle = "Input Text";
    public string m_DialogOkBtn = "OK";
    public string m_DialogCancelBtn = "Cancel";
    public EDialogType m_DialogType = EDialogType.OverlayHtml;
}

/*
 * Provides a modal text-input dialog and a coroutine helper for awaiting its result. A caller
 * yields on Blocked.PromptTextInput, which opens the dialog through KTUIRoot, points the dialog's
 * resultReceiver at itself, sets the length limit and buttons, then waits frame by frame until
 * isFinished. setButtons reuses or creates one button per config under buttonContainer and records
 * which names cancel; OnPushButton reads that map, checks that the fonts can render the text, and
 * writes the text and button name back into the receiver before closing. Button sizes are
 * recomputed in the OnUpdate after setButtons.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI.Extensions;
using TMPro;
using UnityEngine.UI;

public class KTUITextEditDialog : KTUIWindowBase {

    public struct ButtonConfig {
        public bool isCancel;
        public string name;
        public string btnLabel;
        public ButtonConfig(string btnName, string label, bool cancel = false) {
            name = btnName;
            isCancel = cancel;
            btnLabel = label;
        }

    }

    /// <summary>
    /// After the prompt coroutine finishes, the caller reads isCancelled, and on a confirm also
    /// value and btnName; value and btnName are only written on a non-cancel press.
    /// </summary>
    public class Blocked {
        public bool isCancelled;
        public string value;
        public ButtonConfig[] btns;
        private static ButtonConfig[] defaultButtons = new ButtonConfig[] {
            new ButtonConfig("Cancel", "MSG_GENERAL_CANCEL", true),
            new ButtonConfig("Confirm", "MSG_GENERAL_DECIDE", false)
        };
        public string btnName = String.Empty;

        public IEnumerator PromptTextInput(string title, string message, string initialValue = "", int maxLen = 10) {
            KTUITextEditDialog textEdit = KTUIRoot.TextEditDialog(title, message, initialValue);
            textEdit.resultReceiver = this;
            textEdit.maxLength = maxLen;
            // A null or empty btns falls back to a Cancel button and a Confirm button keyed by the
            // general cancel and decide labels.
            textEdit.setButtons(btns == null || btns.Length == 0 ? defaultButtons : btns);
            // The coroutine ends only when OnPushButton sets isFinished; nothing here times out.
            while (!textEdit.isFinished) {
                yield return null;
            }
        }

        /// <summary>
        /// Same as PromptTextInput, except that title and message are given as localization keys
        /// rather than literal text.
        /// </summary>
        public IEnumerator PromptTextInputWithLabels(string titleLabel, string messageLabel, string initialValue = "", int maxLen = 10) {
            KTUITextEditDialog textEdit = KTUIRoot.TextEditDialogWithLabels(titleLabel, messageLabel, initialValue);
            textEdit.resultReceiver = this;
            textEdit.maxLength = maxLen;
            textEdit.setButtons(btns == null || btns.Length == 0 ? defaultButtons : btns);
            while (!textEdit.isFinished) {
                yield return null;
            }
        }

    }

    [SerializeField]
    private LocalizationResponder titleText;
    [SerializeField]
    private LocalizationResponder dialogMessage;
    [SerializeField]
    private TMP_InputField textInput;
    [SerializeField]
    private Transform buttonContainer;
    [SerializeField]
    private GameObject buttonTemplate;

    public GameObject objWindowParent;

    public Blocked resultReceiver;

    private Dictionary<string, bool> isCancelButton;

    public bool isFinished;

    /// <summary>
    /// title and message write the TextMeshProUGUI text directly, while titleLabel and messageLabel
    /// set the LocalizationResponder key.
    /// </summary>
    public string title {
        get {
            return titleText.GetComponent<TextMeshProUGUI>().text;
        }
        set {
            titleText.GetComponent<TextMeshProUGUI>().text = value;
        }
    }

    public string message {
        get {
            return dialogMessage.GetComponent<TextMeshProUGUI>().text;
        }
        set {
            dialogMessage.GetComponent<TextMeshProUGUI>().text = value;
        }
    }

    public string titleLabel {
        get {
            return titleText.key;
        }
        set {
            titleText.key = value;
        }
    }

    public string messageLabel {
        get {
            return dialogMessage.key;
        }
        set {
            dialogMessage.key = value;
        }
    }

    public string value {
        get {
            return textInput.text;
        }
        set {
            textInput.text = value;
        }
    }

    public int maxLength {
        get {
            return textInput.characterLimit;
        }
        set {
            textInput.characterLimit = value;
            // Field height grows with the limit in 12-character rows of 40 units: a limit of 10
            // gives ceil(0.83)*40 = 40, and 30 gives 120.
            textInput.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Ceil(value / 12.0f) * 40.0f);
        }
    }

    bool shouldResize;

    // Use this for initialization
    protected override void OnStart() {
        base.OnStart();
        objWindowParent.Open();
    }

    protected override void OnExit() {
        this.gameObject.CloseDirect(objWindowParent);
    }

    public void OnPushButton(string name) {
        bool isCancel;
        // TryGetValue leaves isCancel false when the name is not in the map, and the receiver is
        // then marked cancelled.
        if (isCancelButton.TryGetValue(name, out isCancel)) {
            resultReceiver.isCancelled = isCancel;
        } else {
            resultReceiver.isCancelled = true;
        }
        if (isCancel == false) {
            foreach (char ch in value) {
                // Each character must exist in at least one of the two LocalizationManager font
                // assets, fallbacks included.
                if (!LocalizationManager.instance.newRodin.HasCharacter(ch, searchFallbacks: true) && !LocalizationManager.instance.yingHei.HasCharacter(ch, searchFallbacks: true)) {
                    KTUIRoot.Confirm(title, message: LocalizationManager.GetValue("MSG_PLAYER_DIALOGBODY_INAPPROPRIATE_TEXT"));
                    // On an unrenderable character a warning dialog is shown and the method
                    // returns early, so this dialog stays open and isFinished stays false.
                    return;
                }
            };

            resultReceiver.value = value;
            resultReceiver.btnName = name;
        }
        // Setting isFinished releases the waiting prompt coroutine; Exit then closes the window
        // through OnExit.
        isFinished = true;
        Exit();
    }

    protected override void OnUpdate() {
        base.OnUpdate();
        if (shouldResize) {
            foreach (RectTransform child in buttonContainer) {
                if (!child.gameObject.activeSelf) {
                    continue;
                }
                Vector2 size = child.transform.GetChild(0).GetComponent<RectTransform>().rect.size;
                var layoutElement = child.GetComponent<LayoutElement>();
                // Each active button is at least 172 x 72 and otherwise its label size plus 40;
                // for example, a 200-wide label gives 240 and a 100-wide label gives 172.
                layoutElement.preferredWidth = Mathf.Max(size.x + 40.0f, 172.0f);
                layoutElement.preferredHeight = Mathf.Max(size.y + 40.0f, 72.0f);
            }
            shouldResize = false;
        }
    }

    public void setButtons(ButtonConfig[] btncfg) {
        if (btncfg == null) {
            btncfg = new ButtonConfig[0];
        }
        if (isCancelButton == null) {
            isCancelButton = new Dictionary<string, bool>();
        } else {
            isCancelButton.Clear();
        }
        int index = 0;
        int buttonCount = btncfg.Length;
        // Two buttons get wider spacing (80) than any other count (20).
        buttonContainer.GetComponent<FlowLayoutGroup>().SpacingX = (buttonCount == 2) ? 80.0f : 20.0f;
        // Existing children are reused in order; those beyond the config count are hidden and not
        // destroyed.
        foreach (RectTransform child in buttonContainer) {
            if (index >= buttonCount) {
                child.gameObject.SetActive(false);
                continue;
            } else {
                child.transform.GetChild(0).GetComponent<LocalizationResponder>().key = btncfg[index].btnLabel;
                // Children are renamed to the config name, the key OnPushButton looks up;
                // Dictionary.Add throws if two configs share a name.
                isCancelButton.Add(btncfg[index].name, btncfg[index].isCancel);
                child.name = btncfg[index].name;
                child.gameObject.SetActive(true);
            }
            index++;
        }
        // Any configs left over after the existing children are used get new buttons cloned from
        // buttonTemplate.
        for (; index < buttonCount; index++) {
            var newButton = UnityEngine.GameObject.Instantiate(buttonTemplate, buttonContainer);
            newButton.transform.GetChild(0).GetComponent<LocalizationResponder>().key = btncfg[index].btnLabel;
            isCancelButton.Add(btncfg[index].name, btncfg[index].isCancel);
            newButton.name = btncfg[index].name;
            newButton.SetActive(true);
        }
        // Sizes are read in a later OnUpdate, after the new labels are in place.
        shouldResize = true;
    }

}

/*
 * Builds a cell's visuals by switching among three child groups (a filled base, an empty dot and a
 * transparent frame) and coloring their sprites from the shared settings. Block calls Dot,
 * SetBase, Transparent and TurnOff to pick the group. SwitchChain and SwitchRotate toggle the
 * overlay icons and decide whether the plain dot still shows.
 */
using UnityEngine;

public class BlockBody : MonoBehaviour {
    public bool square;
    [Header("SpriteRenderers")]
    public SpriteRenderer up;
    public SpriteRenderer rotateIcon;
    public SpriteRenderer chainIcon;
    public SpriteRenderer dot;
    public SpriteRenderer dotRotate;
    public SpriteRenderer dotChain;
    public SpriteRenderer predefined;
    public SpriteRenderer transparentBorder;
    public SpriteRenderer transparentIcon;

    [Header("GOs")]
    public GameObject transparentGO;
    public GameObject baseGO;
    public GameObject emptyGO;
    public GameObject rotateClickGO;

    void Start() {
        Init();
    }

    /// <summary>
    /// Icon and marker colors contrast with the base: light when square is set, dark otherwise.
    /// SetBase calls this again so the colors follow a new square value.
    /// </summary>
    private void Init() {
        chainIcon.color = square ? SettingsManager.settings.lightColor : SettingsManager.settings.darkColor;
        rotateIcon.color = square ? SettingsManager.settings.lightColor : SettingsManager.settings.darkColor;
        predefined.sprite = SettingsManager.settings.predefinedSquare;
        predefined.color = square ? SettingsManager.settings.lightColor : SettingsManager.settings.darkColor;

        up.sprite = square ? SettingsManager.settings.squareEmpty : SettingsManager.settings.squareFull;
        up.color = SettingsManager.settings.lightColor;

        dot.color = SettingsManager.settings.grayColor;
        dotRotate.color = SettingsManager.settings.grayColor;
        // Sets an absolute alpha, unlike the multiplying helper used by the preview.
        SetSpriteAlphaValue(dotRotate, 0.78f);
        dotChain.color = SettingsManager.settings.grayColor;

        transparentBorder.color = SettingsManager.settings.lightColor;
        transparentIcon.color = SettingsManager.settings.lightColor;
    }

    public void SetSpritesAlpha(float alpha) {
        SetSpriteAlpha(up, alpha);
        SetSpriteAlpha(rotateIcon, alpha);
        SetSpriteAlpha(chainIcon, alpha);
        SetSpriteAlpha(dot, alpha);
        SetSpriteAlpha(dotRotate, alpha);
        SetSpriteAlpha(dotChain, alpha);
        SetSpriteAlpha(predefined, alpha);
        SetSpriteAlpha(transparentBorder, alpha);
        SetSpriteAlpha(transparentIcon, alpha);
    }

    /// <summary>
    /// Multiplies rather than sets alpha, so 0.5 followed by 2 restores the starting value.
    /// </summary>
    private void SetSpriteAlpha(SpriteRenderer spriteRenderer, float alpha) {
        var col = spriteRenderer.color;
        col.a *= alpha;
        spriteRenderer.color = col;
    }

    private void SetSpriteAlphaValue(SpriteRenderer spriteRenderer, float alpha) {
        var col = spriteRenderer.color;
        col.a = alpha;
        spriteRenderer.color = col;
    }

    public void SwitchChain(bool chain) {
        // The plain dot shows only when neither the chain dot nor the rotate dot does.
        chainIcon.enabled = dotChain.enabled = chain;
        chainIcon.sprite = SettingsManager.settings.chainIcon;

        dot.enabled = !chain && !dotRotate.enabled;
    }

    /// <summary>
    /// Reads dotChain's current state, so the call order in Dot and SetBase decides the final dot:
    /// whichever switch runs last sees the other's new value.
    /// </summary>
    public void SwitchRotate(bool rotate) {
        rotateClickGO.SetActive(rotate);
        rotateIcon.enabled = dotRotate.enabled = rotate;

        dot.enabled = !rotate && !dotChain.enabled;
    }

    private void SwitchDot(bool turnedOn) {
        // Gray for a live cell, black for a turned-off one.
        dot.color = turnedOn ? SettingsManager.settings.grayColor : Color.black;
    }

    public void Dot(bool rotate, bool chain) {
        baseGO.SetActive(false);
        transparentGO.SetActive(false);
        emptyGO.SetActive(true);

        SwitchDot(true);
        SwitchChain(chain);
        SwitchRotate(rotate);
    }

    public void SetBase(bool square, bool rotate, bool chain, bool withNumber) {
        this.square = square;
        Init();

        emptyGO.SetActive(false);
        transparentGO.SetActive(false);
        baseGO.SetActive(true);

        SwitchRotate(rotate);
        SwitchChain(chain);
    }

    public void Transparent() {
        baseGO.SetActive(false);
        emptyGO.SetActive(false);
        rotateClickGO.SetActive(false);
        transparentGO.SetActive(true);
    }

    public void TurnOff() {
        baseGO.SetActive(false);
        transparentGO.SetActive(false);
        emptyGO.SetActive(true);

        SwitchDot(false);
        SwitchRotate(false);

        dot.sprite = SettingsManager.settings.squareEmpty;
    }

    /// <summary>
    /// Resets to the off look, then builds a base with the current square value and with the rotate
    /// and chain icons hidden.
    /// </summary>
    public void SwitchWithNumber(bool withNumber) {
        TurnOff();
        SetBase(square, false, false, withNumber);
    }
}

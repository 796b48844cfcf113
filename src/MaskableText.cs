/*
 * Shows a long list of lines inside a ScrollRect while putting only the lines inside the viewport
 * into the Text component. SetText measures one line's height, sizes this content RectTransform to
 * fit every line and records each line's vertical offset. On every scroll change, UpdateText
 * rebuilds the text from the one contiguous run of visible lines. Start subscribes UpdateText to
 * the scroll event and OnDestroy removes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaskableText : MonoBehaviour
{
    public Text displayText;
    public ScrollRect scrollRect;

    TextLine[] textLines;
    struct TextLine
    {
        public string text;
        public float yLocalPosition;

        public delegate bool IsVisibleFunc(TextLine line);
        /// <summary>
        /// Visibility is left to the owning component, because it depends on the content's current
        /// position and the viewport.
        /// </summary>
        IsVisibleFunc isVisible;

        public TextLine(string _text, float _yLocalPos, IsVisibleFunc _isVisibleFunc)
        {
            text = _text;
            yLocalPosition = _yLocalPos;
            isVisible = _isVisibleFunc;
        }

        public bool visible {
            get {return isVisible(this); }
        }
    }

    protected void Start()
    {
        // Zero lines gives an initial content height of -490.
        UpdateContentHeight(0,0);
        scrollRect.onValueChanged.AddListener(UpdateText);
    }

    protected void OnDestroy()
    {
        scrollRect.onValueChanged.RemoveListener(UpdateText);
    }

    public void SetText(string[] textLinesArray)
    {
        var lineHeight = GetLineHeight();
        var textLinesCount = textLinesArray.Length;
        textLines = new TextLine[textLinesCount];

        UpdateContentHeight(lineHeight, textLinesCount);

        for (int i = 0; i < textLinesCount; i++)
        {
            // Line i sits i line-heights below the top; with 20-unit lines, the third line is at
            // -40.
            textLines[i] = new TextLine(textLinesArray[i] + "\n", -(lineHeight * i), IsLineVisible);
        }

        UpdateText(scrollRect.normalizedPosition);
    }

    /// <summary>
    /// Height is all lines minus 490 units; for example, 100 lines of 20 give 1510.
    /// </summary>
    void UpdateContentHeight(float lineHeight, int textLinesCount)
    {
        (transform as RectTransform).sizeDelta = new Vector2(
            (transform as RectTransform).sizeDelta.x,
            lineHeight * textLinesCount - 490
        );

    }

    float GetLineHeight()
    {
        displayText.color = SettingsManager.settings.lightColor;

        // Measures two lines and halves the result so line spacing is included. This overwrites
        // the shown text until UpdateText runs.
        displayText.text = "test\ntest";
        float lineHeight = displayText.preferredHeight / 2;

        return lineHeight;
    }

    void UpdateText(Vector2 pos)
    {
        // Nothing to draw before the first SetText.
        if (textLines == null)
            return;

        var linesCount = textLines.Length;
        var _text = string.Empty;
        bool foundVisibles = false;
        // Starts near the line that matches the vertical scroll position: pos.y of 1 (top) maps to
        // index 0 and 0 maps to the last line. For example, 100 lines at 0.75 start at index 25.
        for (int i = Mathf.Clamp(linesCount - (int)(linesCount*pos.y), 0, linesCount - 1); i < linesCount; i++)
        {
            i = Mathf.Clamp(i, 0, linesCount - 1);

            if (textLines[i].visible)
            {
                if (!foundVisibles)
                {
                    // On the first visible hit, walks back to the start of the visible run so that
                    // lines above the estimated start are kept.
                    while (i >= 0 && textLines[i].visible)
                    {
                        i--;
                    }
                    i++;
                }
                i = Mathf.Clamp(i, 0, linesCount - 1);
                foundVisibles = true;
                _text += textLines[i].text;
            }
            else
            {
                // Stops at the first hidden line after the run, so only one contiguous block is
                // drawn.
                if(foundVisibles)
                    break;
            }
        }
        displayText.text = _text;
    }

    bool IsLineVisible (TextLine line)
    {
        var yPos = line.yLocalPosition + this.transform.localPosition.y;
        // The lower bound is scaled by 1.1; when yMin is negative, this lets lines slightly below
        // the viewport count as visible.
        return scrollRect.viewport.rect.yMax >= yPos && scrollRect.viewport.rect.yMin * 1.1f <= yPos;
    }

}

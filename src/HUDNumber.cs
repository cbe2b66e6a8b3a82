/*
 * Shows an integer as a row of digit icons taken from a font sheet. Start creates one Element2D
 * and one HUDIcon for each column of the configured element, registers each rectangle with the
 * Master2D, then shows 0. UpdateNumber stores the value and passes the icons to
 * HUDIcon.WriteDigits to draw it.
 */
using UnityEngine;


public class HUDNumber : MonoBehaviour
{
    public string element;
    public Texture2D fontSheet;

    public bool hideAccces;

    public float spacingOffset = 0.2f;

    public HUDIcon.Align align;

    public int horCount = 4;
    public int verCount = 4;
    public float depth = 1;

    int _number;
    /// <summary>
    /// Setting the property goes through UpdateNumber, so the stored value and the digits shown
    /// change together.
    /// </summary>
    public int number
    {
        get {
            return _number;
        }
        set {
            UpdateNumber(value);
        }
    }

    HUDIcon[] icons;

    void Start()
    {
        var columns = Master2D.GetColumnCount(element);
        icons = new HUDIcon[columns];
        var master = Hierarchy.GetComponentWithTag<Master2D>("Master2D");
        for (int i = 0; i < columns; i++)
        {
            var go = new GameObject("Digit: " + i);

            var DigitIdentifier = "DIGIT_" + element + "_" + i;
            var goE = new GameObject(DigitIdentifier);
            goE.transform.parent = Master2D.GetElement2D(element).gameObject.transform;
            goE.tag = "Element2D";

            var e2D = goE.AddComponent<Element2D>();
            e2D.identifier = "DIGIT_" + element + "_" + i;
            e2D.rect = Master2D.Rectangle(element, i, 0);
            var rect = new Rect(e2D.rect);
            // Each digit moves left by spacingOffset times its width times its column index; with
            // a width of 20 and an offset of 0.2, column 2 moves 8 units left.
            rect.x -= spacingOffset * rect.width * i;
            e2D.rect = rect;
            master.AddElement2D(e2D);

            go.transform.parent = transform;
            var icon = go.AddComponent<HUDIcon>();
            icon.gameObject.layer = gameObject.layer;
            icon.rectangleSettings = new HUDIcon.RectangleSettings() { useElement2D = true, element2DName = e2D.identifier };
            icon.texture = fontSheet;
            icon.horizontalCount = horCount;
            icon.verticalCount = verCount;
            icon.depth = depth;
            icons[i] = icon;
        }
        UpdateNumber(0);
    }

    // Methods

    public void UpdateAlpha(float alpha)
    {
        // Before Start has built the icons there is nothing to fade, so an early call is dropped.
        if (icons == null) return;
        foreach (var icon in icons)
            icon.alpha = alpha;
    }

    public void UpdateNumber(int number)
    {
        _number = number;
        HUDIcon.WriteDigits(icons, number, hideAccces, align);
    }
}

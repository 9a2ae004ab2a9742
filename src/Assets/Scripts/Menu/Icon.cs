/*
 * Base for selectable menu entries: Show tints the entry and enlarges it to 1.2, Hide restores
 * white and scale 1; subclasses define Activate.
 */
using UnityEngine;

public abstract class Icon : MonoBehaviour
{
    private CanvasRenderer canvas;

    public abstract void Activate();

    public void Awake()
    {
        canvas = GetComponent<CanvasRenderer>();
    }

    public void Show()
    {
        canvas.SetColor(new Color(0.8f, 0.9f, 1f));
        this.transform.localScale = new Vector2(1.2f, 1.2f);
    }

    public void Hide()
    {
        canvas.SetColor(new Color(1, 1, 1));
        this.transform.localScale = new Vector2(1f, 1f);
    }
}

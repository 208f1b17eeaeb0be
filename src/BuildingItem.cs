/*
 * Makes a building sprite see-through while a Player- or AI-tagged collider overlaps its trigger,
 * fading to 30% opacity on entry and back to opaque white on exit.
 */
using DG.Tweening;
using UnityEngine;

public class BuildingItem : MonoBehaviour
{
    private SpriteRenderer _spriteRenderer;
    Color targetColor = new Color(1f, 1f, 1f, 0.3f);
    // Start is called before the first frame update
    void Start()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }


    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player" || collision.tag == "AI")
        {
            _spriteRenderer.DOColor(targetColor, 0.5f);
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.tag == "Player" || collision.tag == "AI")
        {
            // Setting the colour every physics step keeps the sprite faded when one of several
            // overlapping bodies leaves and starts the fade back to white.
            _spriteRenderer.color = targetColor;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "Player" || collision.tag == "AI")
        {
            _spriteRenderer.DOColor(Color.white, 0.5f);
        }
    }
}

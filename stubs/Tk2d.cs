// Stand-in for 2D Toolkit: the sprite and text components the scripts set. Each change is printed,
// as the stand-in of what the screen shows.
using UnityEngine;

/// <summary>
/// These stubs only store each value and print it, so nothing is drawn, unlike the real 2D Toolkit.
/// Setting a value equal to the current one prints nothing.
/// </summary>
public class tk2dSprite : Component
{
    string sprite;

    public void SetSprite(string name)
    {
        if (name != sprite) Motor.Mostra("sprite " + Motor.Nome(gameObject) + ": " + name);
        sprite = name;
    }
}

public class tk2dTextMesh : Component
{
    string texto;
    public Color color = Color.white;
    public float Spacing;

    public string text
    {
        get { return texto; }
        set
        {
            if (value != texto) Motor.Mostra("texto " + Motor.Nome(gameObject) + ": " + value + (color.Equals(Color.green) ? " (verde)" : ""));
            texto = value;
        }
    }
}

public class tk2dSlicedSprite : Component
{
    Vector2 d;

    public Vector2 dimensions
    {
        get { return d; }
        set
        {
            if (!value.Equals(d)) Motor.Mostra("tamanho " + Motor.Nome(gameObject) + ": " + value);
            d = value;
        }
    }
}

public class tk2dClippedSprite : Component
{
    Rect r;

    public Rect ClipRect
    {
        get { return r; }
        set
        {
            if (!value.Equals(r)) Motor.Mostra("recorte " + Motor.Nome(gameObject) + ": " + value);
            r = value;
        }
    }
}

// Stand-in for the 2D Toolkit (tk2d) plug-in's sprites and text mesh: they hold their state, nothing is drawn.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    [SerializeField] Color _color = Color.white;

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
    [SerializeField] Vector2 _dimensions = new Vector2(50.0f, 50.0f);

    public Vector2 dimensions
    {
        get { return _dimensions; }
        set { _dimensions = value; }
    }
}

public class tk2dTiledSprite : tk2dBaseSprite
{
    [SerializeField] Vector2 _dimensions = new Vector2(50.0f, 50.0f);

    public Vector2 dimensions
    {
        get { return _dimensions; }
        set { _dimensions = value; }
    }
}

public class tk2dTextMesh : MonoBehaviour
{
    // Glyph cell of the stand-in font, in local units before scale.
    const float GlyphWidth = 0.5f, LineHeight = 1.0f;

    [SerializeField] string _text = "";
    [SerializeField] Color _color = Color.white;
    [SerializeField] int _maxChars = 16;
    [SerializeField] Vector3 _scale = Vector3.one;
    Mesh m_Mesh;
    bool m_Dirty = true;

    public string text
    {
        get { return _text; }
        set { _text = value ?? ""; m_Dirty = true; }
    }

    public Color color
    {
        get { return _color; }
        set { _color = value; m_Dirty = true; }
    }

    public int maxChars
    {
        get { return _maxChars; }
        set { _maxChars = value; m_Dirty = true; }
    }

    public Vector3 scale
    {
        get { return _scale; }
        set { _scale = value; m_Dirty = true; }
    }

    public void Commit()
    {
        if (m_Dirty) Build();
    }

    // Extra member of the app's copy: sets the text with room for all of it and commits.
    public void ForceText(string str)
    {
        text = str;
        maxChars = _text.Length;
        Commit();
    }

    public Mesh GetFontMesh()
    {
        Commit();
        return m_Mesh;
    }

    // One quad per visible character (at most maxChars), lines going down from the origin.
    void Build()
    {
        if (m_Mesh == null) m_Mesh = new Mesh();
        string shown = _text.Length > _maxChars ? _text.Substring(0, Mathf.Max(0, _maxChars)) : _text;
        var vertices = new System.Collections.Generic.List<Vector3>();
        var triangles = new System.Collections.Generic.List<int>();
        float x = 0, y = 0;
        foreach (char c in shown)
        {
            if (c == '\n') { x = 0; y -= LineHeight * _scale.y; continue; }
            float w = GlyphWidth * _scale.x, h = LineHeight * _scale.y;
            int v = vertices.Count;
            vertices.Add(new Vector3(x, y, 0));
            vertices.Add(new Vector3(x + w, y, 0));
            vertices.Add(new Vector3(x, y + h, 0));
            vertices.Add(new Vector3(x + w, y + h, 0));
            triangles.AddRange(new[] { v, v + 2, v + 1, v + 2, v + 3, v + 1 });
            x += w;
        }
        m_Mesh.Clear();
        m_Mesh.vertices = vertices.ToArray();
        m_Mesh.triangles = triangles.ToArray();
        m_Mesh.RecalculateBounds();
        m_Dirty = false;
    }
}

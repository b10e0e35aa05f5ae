// Stands in for TextureScale (the community texture-resize script normally copied into a Unity project, global
// namespace): Bilinear only. The engine stand-in's textures are blank, so resizing sets the size alone.
using UnityEngine;

public class TextureScale
{
    public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
    {
        tex.Resize(newWidth, newHeight);
    }
}

using System.Drawing;

/// <summary>
/// The program's pictures. The art is missing, so each is a blank placeholder of its size.
/// </summary>
internal static class Resources
{
    internal static Icon GetIcon()
    {
        return Icon.FromHandle(Blank(16, 16).GetHicon());
    }

    internal static Image GetClearImage()
    {
        return Blank(11, 10);
    }

    internal static Image GetBackgroundImage()
    {
        return Blank(320, 297);
    }

    internal static Image GetSplashImage()
    {
        return Blank(600, 450);
    }

    private static Bitmap Blank(int width, int height)
    {
        Bitmap bitmap = new Bitmap(width, height);
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
            graphics.Clear(Color.White);
        }
        return bitmap;
    }
}

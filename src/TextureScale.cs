/*
 * Resizes a texture in place with bilinear filtering. The corners of the new texture take the
 * corners of the old one, and each pixel between blends the four nearest old pixels.
 */
using UnityEngine;

public class TextureScale {

    public static void Bilinear( Texture2D tex, int newWidth, int newHeight ) {
        Color[] oldColors = tex.GetPixels();
        int w = tex.width;
        int h = tex.height;
        Color[] newColors = new Color[newWidth * newHeight];

        for( int y = 0; y < newHeight; y++ ) {
            float fy = newHeight > 1 ? (float)y * ( h - 1 ) / ( newHeight - 1 ) : 0f;
            int y0 = Mathf.FloorToInt( fy );
            int y1 = Mathf.Min( y0 + 1, h - 1 );
            for( int x = 0; x < newWidth; x++ ) {
                float fx = newWidth > 1 ? (float)x * ( w - 1 ) / ( newWidth - 1 ) : 0f;
                int x0 = Mathf.FloorToInt( fx );
                int x1 = Mathf.Min( x0 + 1, w - 1 );
                Color bottom = Color.Lerp( oldColors[y0 * w + x0], oldColors[y0 * w + x1], fx - x0 );
                Color top = Color.Lerp( oldColors[y1 * w + x0], oldColors[y1 * w + x1], fx - x0 );
                newColors[y * newWidth + x] = Color.Lerp( bottom, top, fy - y0 );
            }
        }

        tex.Reinitialize( newWidth, newHeight );
        tex.SetPixels( newColors );
    }
}

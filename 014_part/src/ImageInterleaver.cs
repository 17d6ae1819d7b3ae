/// <summary>
/// Transpose reorders three-byte pixels from row order to column order. Because column always
/// equals row, pixel (row, x) moves from index (row*width+x)*3 to (x*height+row)*3; for example,
/// width 2, height 3, row 1, x 1 moves from 9 to 12.
/// </summary>
internal static class ImageInterleaver
{
    private static byte[] Transpose(byte[] pixels, int width, int height)
    {
        byte[] result = new byte[pixels.Length];
        int row = 0;
        int column = 0;
        while (row < height)
        {
            int rowStart = row * width;
            for (int x = 0; x < width; x++)
            {
                for (int channel = 0; channel < 3; channel++)
                {
                    result[(((x * height) + column) * 3) + channel] = pixels[((rowStart + x) * 3) + channel];
                }
            }

            row++;
            column++;
        }

        return result;
    }
}

/*
 * Flood-fill helpers for Texture2D that read all pixels into one array, indexed as x + y * width,
 * fill from a start pixel using a queue of row segments, and write the array back. FloodFillArea
 * spreads over colors close to the start pixel's color; FloodFillBorder spreads until it meets an
 * exact border color. Only SetPixels is called, so the caller must call Apply for the change to
 * reach the GPU copy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class TextureExtension
{
   /// <summary>
   /// Each dequeued point fills rightward and then leftward along its row, queueing matching pixels
   /// above and below. Pixels already equal to the fill color stop the scan, which ends the loop;
   /// so if the start pixel already has the fill color, nothing changes.
   /// </summary>
   public static void FloodFillArea(this Texture2D aTex, int aX, int aY, Color aFillColor, float tolerance)
   {
      // The tolerance is a percentage: 10 becomes 0.1, the largest average channel difference that
      // still matches, exclusive.
      float tol = tolerance/100;

      int w = aTex.width;
      int h = aTex.height;
      var arr = aTex.GetPixels();
      // Every pixel is compared with this start color, not with its neighbor, so the fill cannot
      // drift gradually across a gradient.
      var baseColor = arr[aX + aY * w];
      var queue = new Queue<Point>();
      queue.Enqueue(new Point(aX, aY));
      while (queue.Count > 0)
      {
         var p = queue.Dequeue();
         for (int x = p.x; x < w; x++)
         {
            var col = arr[x + p.y * w];
            if (!ColorTest(baseColor, col, tol) || (col == aFillColor)) break;
            arr[x + p.y * w] = aFillColor;
            if (p.y + 1 < h)
            {
               col = arr[x + p.y * w + w];
               if (ColorTest(baseColor, col, tol) && col != aFillColor) queue.Enqueue(new Point(x, p.y + 1));
            }
            if (p.y - 1 >= 0)
            {
               col = arr[x + p.y * w - w];
               if (ColorTest(baseColor, col, tol) && col != aFillColor) queue.Enqueue(new Point(x, p.y - 1));
            }
         }
         // Begins one pixel left of the start so the start pixel is not processed twice.
         for (int x = p.x - 1; x >= 0; x--)
         {
            var col = arr[x + p.y * w];
            if (!ColorTest(baseColor, col, tol) || col == aFillColor) break;
            arr[x + p.y * w] = aFillColor;
            if (p.y + 1 < h)
            {
               col = arr[x + p.y * w + w];
               if (ColorTest(baseColor, col, tol) && col != aFillColor) queue.Enqueue(new Point(x, p.y + 1));
            }
            if (p.y - 1 >= 0)
            {
               col = arr[x + p.y * w - w];
               if (ColorTest(baseColor, col, tol) && col != aFillColor) queue.Enqueue(new Point(x, p.y - 1));
            }
         }
      }
      aTex.SetPixels(arr);
   }

   /// <summary>
   /// Fills every pixel reachable from the start point without crossing aBorderColor; the fill
   /// color does not need to differ from the existing pixels.
   /// </summary>
   public static void FloodFillBorder(this Texture2D aTex, int aX, int aY, Color aFillColor, Color aBorderColor)
   {
      int w = aTex.width;
      int h = aTex.height;
      var arr = aTex.GetPixels();
      // Marks filled pixels, so the fill ends even when aFillColor equals colors already in the
      // region.
      var arrFill = new byte[arr.Length];
      var baseColor = aBorderColor;
      var queue = new Queue<Point>();
      queue.Enqueue(new Point(aX, aY));
      while (queue.Count > 0)
      {
         var p = queue.Dequeue();
         for (int x = p.x; x < w; x++)
         {
            if (arrFill[x + p.y * w] > 0 || arr[x + p.y * w] == baseColor) break;
            arr[x + p.y * w] = aFillColor;
            arrFill[x + p.y * w] = 1;
            if (p.y + 1 < h && arrFill[x + p.y * w + w] == 0 && arr[x + p.y * w + w] != baseColor) queue.Enqueue(new Point(x, p.y + 1));
            if (p.y - 1 >= 0 && arrFill[x + p.y * w - w] == 0 && arr[x + p.y * w - w] != baseColor) queue.Enqueue(new Point(x, p.y - 1));
         }
         for (int x = p.x - 1; x >= 0; x--)
         {
            if (arrFill[x + p.y * w] > 0 || arr[x + p.y * w] == baseColor) break;
            arr[x + p.y * w] = aFillColor;
            arrFill[x + p.y * w] = 1;
            if (p.y + 1 < h && arrFill[x + p.y * w + w] == 0 && arr[x + p.y * w + w] != baseColor) queue.Enqueue(new Point(x, p.y + 1));
            if (p.y - 1 >= 0 && arrFill[x + p.y * w - w] == 0 && arr[x + p.y * w - w] != baseColor) queue.Enqueue(new Point(x, p.y - 1));
         }
      }
      aTex.SetPixels(arr);
   }

   /// <summary>
   /// The absolute channel differences, divided by 255 and scaled back by 255, reduce to their
   /// average; the colors match when it is below tol. Example: red differs by 0.3 and the others
   /// match, average 0.1; with tol 0.1 that is not below it, so false.
   /// </summary>
   public static bool ColorTest(Color c1, Color c2, float tol)
   {
      // get the diference beetween both pixel colors
      var r1 = Mathf.Abs(c1.r-c2.r);
      var g1 = Mathf.Abs(c1.g-c2.g);
      var b1 = Mathf.Abs(c1.b-c2.b);
      
      // in my case, I want to perform a scalar difference
      var rr = r1/255.0f;
      var gg = g1/255.0f;
      var bb = b1/255.0f;
      
      // these values must be on the range (0, 1)
      var rgb01 = (rr + gg + bb)/3.0f * 255.0f;  //CAMBIO DE RANGO 0,100 A 0,1
      
      // if the difference is below the tolerance
      // then return true, the colors are within an acceptable
      // tolerance
      if (rgb01 >= tol) {
         return false;
      }
      return true;
   }
   
   /// <summary>
   /// Queue entry for the flood fills; the int constructor casts both coordinates to short.
   /// </summary>
   public struct Point
   {
      public short x;
      public short y;
      public Point(short aX, short aY) { x = aX; y = aY; }
      public Point(int aX, int aY) : this((short)aX, (short)aY) { }
   }
}

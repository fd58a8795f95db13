using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Frame-rate counter of the stress test: the lowest, average and highest frames per second over
/// every frame it has seen, and a graph of the recent frames that SaveTexture writes as a PNG
/// beside the benchmark report.
/// </summary>
public class MAUFpsCounter : MonoBehaviour
{
    /// <summary>
    /// Frames kept for the graph (one column each); older frames drop off the left.
    /// </summary>
    public int graphWidth = 512;
    public int graphHeight = 128;

    /// <summary>
    /// FPS drawn at the top of the graph; faster frames are clipped.
    /// </summary>
    public float graphMaxFPS = 120.0f;

    private float m_minFPS = 0.0f;
    private float m_maxFPS = 0.0f;
    private int m_frames = 0;
    private float m_time = 0.0f;
    private Queue<float> m_history = new Queue<float>();

    public float MinFPS
    {
        get { return m_minFPS; }
    }

    /// <summary>
    /// Frames over time, so long frames weigh as much as they last.
    /// </summary>
    public float AvgFPS
    {
        get { return (m_time > 0.0f) ? m_frames / m_time : 0.0f; }
    }

    public float MaxFPS
    {
        get { return m_maxFPS; }
    }

    private void Update()
    {
        float deltaTime = Time.deltaTime;

        if (deltaTime <= 0.0f)
        {
            return;
        }

        float fps = 1.0f / deltaTime;

        m_minFPS = (m_frames == 0) ? fps : Mathf.Min(m_minFPS, fps);
        m_maxFPS = (m_frames == 0) ? fps : Mathf.Max(m_maxFPS, fps);

        m_frames++;
        m_time += deltaTime;

        m_history.Enqueue(fps);
        while (m_history.Count > System.Math.Max(1, graphWidth))
        {
            m_history.Dequeue();
        }
    }

    /// <summary>
    /// Writes the graph of the recent frames to benchmark_result.png in the data folder: one
    /// column per frame, filled up to its FPS.
    /// </summary>
    public void SaveTexture()
    {
        int width = System.Math.Max(1, graphWidth);
        int height = System.Math.Max(1, graphHeight);

        Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);

        Color background = Color.black;
        Color bar = Color.green;

        // Columns without a frame yet stay background.
        float[] history = m_history.ToArray();
        for (int x = 0; x < width; x++)
        {
            int top = (x < history.Length) ? Mathf.RoundToInt(Mathf.Clamp01(history[x] / graphMaxFPS) * (height - 1)) : -1;

            for (int y = 0; y < height; y++)
            {
                texture.SetPixel(x, y, y <= top ? bar : background);
            }
        }

        texture.Apply();

        string strPath = Application.dataPath + "//benchmark_result.png";

        try
        {
            File.WriteAllBytes(strPath, texture.EncodeToPNG());
            Debug.Log("[MAUFpsCounter] Graph saved: " + strPath);
        }
        catch (System.Exception e)
        {
            Debug.LogError("[MAUFpsCounter] The graph could not be saved: " + e.Message);
        }
    }
}

/*
 * Samples the frame rate: once more than 0.3 s of frame time has built up, it takes 1/deltaTime of
 * that single frame as fps and its ratio to a 60 fps target. The getters return the last sample.
 */
using UnityEngine;

public class Fps : MonoBehaviour
{
  public struct FPS_INFO
  {
    public float wait_time;
    public float fps;
    public float rate;
  }

  private FPS_INFO fps_info;

  // Use this for initialization
  void Awake ()
  {
    fps_info.wait_time = 0.0f;
    fps_info.fps = 0.0f;
  }
	
  // Update is called once per frame
  void Update ()
  {
    fps_info.wait_time += Time.deltaTime;

    if (fps_info.wait_time > 0.3f)
    {
      fps_info.wait_time = 0.0f;
      // E.g. deltaTime 0.02 gives fps 50 and rate about 0.833; a 120 fps frame gives rate 2, which
      // FpsRateGet clamps to 1.
      fps_info.fps = 1.0f / Time.deltaTime;
      fps_info.rate = fps_info.fps / 60.0f;
    }
  }

  public float FpsGet()
  {
    return fps_info.fps;
  }

  public float FpsRateGet()
  {
    if (fps_info.rate > 1.0f)
    {
      fps_info.rate = 1.0f;
    }
    return fps_info.rate;
  }
}

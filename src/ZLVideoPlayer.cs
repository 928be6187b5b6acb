/*
 * After a one-second wait, loads the scene at build index 1 once the video stops playing or while
 * the left mouse button is held.
 */
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.SceneManagement;
public class ZLVideoPlayer : MonoBehaviour
{

    VideoPlayer vp;
    float inter = 1f;
    void Start()
    {
        vp = GetComponent<VideoPlayer>();
    }

    void Update()
    {
        inter -= Time.deltaTime;
        if (inter < 0f)
        {
            if (!vp.isPlaying || Input.GetMouseButton(0))
            {
                SceneManager.LoadScene(1);
            }
        }

    }
}

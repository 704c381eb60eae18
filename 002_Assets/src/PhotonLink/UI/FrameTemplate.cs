/*
 * Plays one named pipe animation forward or backward. When idle, it starts from the clip's start
 * for speed 1 or from its end for speed -1. When already running, it only changes direction and
 * continues from the current time.
 */
using UnityEngine;

namespace PhotonLink.UI
{
    public class FrameTemplate : MonoBehaviour
    {
        public Animation pipeAnimation;
        public string pipeAnimationName;

        public void PlayPipeAnimation(int speed)
        {
            if (!pipeAnimation.IsPlaying(pipeAnimationName))
            {
                if (speed == 1)
                {
                    pipeAnimation[pipeAnimationName].time = 0f;
                }
                else if (speed == -1)
                {
                    pipeAnimation[pipeAnimationName].time = pipeAnimation[pipeAnimationName].length;
                }
            }

            pipeAnimation[pipeAnimationName].speed = speed;
            pipeAnimation.Play(pipeAnimationName);
        }
    }
}

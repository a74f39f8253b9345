/*
 * On click, plays fileName as a full-screen movie along with a button sound; if the app then
 * pauses and resumes at least movieTime seconds later, the cinema achievement is updated.
 */
using UnityEngine;

public class MoviePlayerCreate : MonoBehaviour
{
    public string fileName;
    float playTime;
    bool isClick;

    readonly float movieTime = 70;

    void OnClick()
    {
        isClick = true;
        Handheld.PlayFullScreenMovie(fileName, Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFill);
        SoundManager.Instance.PlayEffect("Effect/UI/button(deny)");

    }

    private void OnApplicationPause(bool pause)
    {
        if (isClick)
        {
            if (pause)
            {
                // Resuming before the deadline grants nothing, and isClick is cleared either way,
                // so each click is checked once.
                playTime = Time.realtimeSinceStartup + movieTime;
            }
            else
            {
                isClick = false;
                if (Time.realtimeSinceStartup > playTime)
                {
                    AchievementManager.Instance.UpdateCinemaAchievement(Constants.AchievementEnum.E_Cinema_Category.Thanks);
                }
            }
        }
    }
}

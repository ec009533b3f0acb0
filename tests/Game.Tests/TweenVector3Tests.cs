using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TweenVector3Tests : TestWorld
{
  [Fact]
  public void PlaysForwardOverItsDurationThenRunsOnTweenEndOnce()
  {
    TweenVector3 tween = new GameObject("swapper").AddComponent<TweenVector3>();
    tween.from = new Vector3(0, 0, 5);
    tween.to = new Vector3(10, -4, 5);
    tween.duration = 1f;
    int ended = 0;
    tween.onTweenEnd = new List<EventDelegate> { new EventDelegate(() => ended++) };

    tween.Play(true);
    EngineLoop.Run(0.5f);
    Assert.InRange(tween.transform.localPosition.x, 3f, 7f);
    Assert.Equal(0, ended);

    EngineLoop.Run(1f);
    Assert.Equal(new Vector3(10, -4, 5), tween.transform.localPosition);
    Assert.Equal(1, ended);
  }

  [Fact]
  public void PlaysBackwardToFromAndStopHaltsIt()
  {
    TweenVector3 tween = new GameObject("popup").AddComponent<TweenVector3>();
    tween.from = new Vector3(1, 1, 1);
    tween.to = new Vector3(3, 3, 3);
    tween.duration = 0.2f;
    tween.tweenedValue = TweenVector3.TweenedValue.LocalScale;

    tween.Play(false);
    EngineLoop.Run(0.5f);
    Assert.Equal(new Vector3(1, 1, 1), tween.transform.localScale);

    tween.Play(true);
    tween.Stop();
    EngineLoop.Run(0.5f);
    Assert.Equal(new Vector3(1, 1, 1), tween.transform.localScale);
  }
}

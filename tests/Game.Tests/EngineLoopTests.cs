using UnityEngine;
using Xunit;

public class EngineLoopTests : TestWorld
{
  [Fact]
  public void InstructionsAppearAfterASecondOnFirstUseOnly()
  {
    GameObject instructions = NewInstructions();
    EngineLoop.Run(0.5f);
    Assert.False(instructions.transform.GetChild(0).gameObject.activeSelf);
    EngineLoop.Run(0.6f);
    Assert.True(instructions.transform.GetChild(0).gameObject.activeSelf);

    EngineLoop.Reset();
    instructions = NewInstructions();
    EngineLoop.Frame();
    Assert.False(instructions.activeSelf);
  }

  static GameObject NewInstructions()
  {
    var instructions = new GameObject("BallistaPlay");
    var hint = new GameObject("Hint");
    hint.transform.SetParent(instructions.transform);
    hint.SetActive(false);
    instructions.AddComponent<InstructionsEnabler>();
    return instructions;
  }
}

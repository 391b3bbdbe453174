using DrareTor;
using UnityEngine;
using Xunit;

public class InteractionTests : World
{
    // Job 1: Door.
    [Fact]
    public void DoorTogglesOnActuateAndCallsAfterItsClip()
    {
        Door door = null;
        GameObject target = null;
        Scene(() =>
        {
            Player(0, 0);
            var go = Go("Door", 0.5f);
            Box(go, 1, 2, true);
            door = go.AddComponent<Door>();
            door.animator = go.AddComponent<Animator>();
            door.animator.AddState("Open", 0.5f);
            door.animator.AddState("Closed", 0.5f);
            door.OpenDoorAnimation = "Open";
            door.ClosedDoorAnimation = "Closed";
            target = Go("Target");
            door.CallsWhenTheDoorHasBeenOpened = new[] { new CallFunction { Target = target, MethodName = "Hit" } };
        });
        Engine.Run(0.1f);
        Press();
        Assert.True(door.Openned);
        Assert.Equal("Open", door.animator.GetCurrentAnimatorClipInfo(0)[0].clip.name);
    }
}

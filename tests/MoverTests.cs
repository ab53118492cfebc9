using UnityEngine;
using Xunit;

public class MoverTests : EngineTest
{
    [Fact]
    public void DoorOpensToItsTargetAfterDelayAndMoveTimeThenCloses()
    {
        Behavior_Door door = Make<Behavior_Door>("Door");
        door.moveTarget = new GameObject("Target").transform;
        door.moveTarget.position = new Vector3(0, 4, 0);
        door.moveDelay = 0.5f;
        door.moveTime = 2f;
        door.DoorSound = Sound("Move", 10f);
        door.DoorOpenSound = Sound("Open");
        door.DoorCloseSound = Sound("Close");
        EngineHost.Step(0.02f);

        door.ActivateDoor();
        EngineHost.Run(door.moveDelay + door.moveTime + 0.1f);

        float step = 4f / door.moveTime * 0.02f;
        Assert.InRange(Vector3.Distance(door.transform.position, door.moveTarget.position), 0f, step + 1e-4f);
        Assert.Equal(1, door.DoorSound.playCount);
        Assert.Equal(1, door.DoorSound.stopCount);
        Assert.Equal(1, door.DoorOpenSound.playCount);
        Assert.Equal(0, door.DoorCloseSound.playCount);

        door.DeactivateDoor();
        EngineHost.Run(door.moveDelay + door.moveTime + 0.1f);
        Assert.InRange(door.transform.position.magnitude, 0f, step + 1e-4f);
        Assert.Equal(1, door.DoorCloseSound.playCount);
    }
}

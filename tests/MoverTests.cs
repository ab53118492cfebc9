/*
 * Checks the moving scripts (door, oscillator, elevator and platform) by stepping simulated time.
 * Each test asserts on where the moved object or the carried player ends up, on sound play and
 * stop counts, and on the player's parent after leaving a trigger.
 */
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
        // The move sound is given a 10 s length, so its single stop must come from the door itself
        // and not from the clip running out.
        door.DoorSound = Sound("Move", 10f);
        door.DoorOpenSound = Sound("Open");
        door.DoorCloseSound = Sound("Close");
        EngineHost.Step(0.02f);

        door.ActivateDoor();
        // Movement starts after moveDelay of 0.5 s. At 1 s the door is 0.5 s into a 2 s move over
        // 4 units, which puts it at about y 1.
        EngineHost.Run(door.moveDelay + 0.5f);
        // Calling ActivateDoor again during the move does not restart it. The height still matches
        // the first call's progress.
        door.ActivateDoor();
        EngineHost.Step(0.02f);
        Assert.InRange(door.transform.position.y, 0.9f, 1.2f);
        EngineHost.Run(door.moveTime);

        Assert.Equal(door.moveTarget.position, door.transform.position);
        // Opening plays and stops the move sound once and plays the open sound once. The close
        // sound does not play.
        Assert.Equal(1, door.DoorSound.playCount);
        Assert.Equal(1, door.DoorSound.stopCount);
        Assert.Equal(1, door.DoorOpenSound.playCount);
        Assert.Equal(0, door.DoorCloseSound.playCount);

        door.DeactivateDoor();
        // Closing returns the door to its start, and the close sound plays once.
        EngineHost.Run(door.moveDelay + door.moveTime + 0.1f);
        Assert.Equal(Vector3.zero, door.transform.position);
        Assert.Equal(1, door.DoorCloseSound.playCount);
    }

    [Fact]
    public void OscillatorMovesItsLegsPerActivationOrWithoutEnd()
    {
        Behavior_OscillateMovement mover = Make<Behavior_OscillateMovement>("Mover");
        mover.moveTarget = new GameObject("Target").transform;
        mover.moveTarget.position = new Vector3(4, 0, 0);
        mover.oscilateInfinitely = false;
        // In finite mode with two moves per activation, the oscillator starts on its own. It
        // reaches about x 4 by 1.9 s, is back near 0 by 4.4 s, and then rests.
        mover.movesPerActivation = 2;
        EngineHost.Run(1.9f);
        Assert.InRange(mover.transform.position.x, 3.5f, 4f);
        EngineHost.Run(2.5f);
        Vector3 rest = mover.transform.position;
        Assert.InRange(rest.x, 0f, 0.1f);
        EngineHost.Run(1f);
        Assert.Equal(rest, mover.transform.position);

        // In infinite mode, the loop counts arrivals at the far end (x above 3.85) over 450 steps
        // of 0.02 s, that is 9 s.
        mover.oscilateInfinitely = true;
        mover.Activate();
        int farEnds = 0;
        bool atFarEnd = false;
        for (int i = 0; i < 450; i++)
        {
            EngineHost.Step(0.02f);
            // atFarEnd flips on each crossing and the count rises only on entry, so one stay at
            // the far end counts once.
            if (mover.transform.position.x > 3.85f != atFarEnd)
            {
                atFarEnd = !atFarEnd;
                if (atFarEnd) farEnds++;
            }
        }
        Assert.Equal(2, farEnds);
    }

    [Fact]
    public void ElevatorCarriesThePlayerUpAndBackOnTheNextEntry()
    {
        var player = new GameObject("Player");
        player.tag = "Player";
        BoxCollider body = player.AddComponent<BoxCollider>();
        var world = new GameObject("World");
        player.transform.SetParent(world.transform);
        Mover_Elevator elevator = Make<Mover_Elevator>("Elevator");
        elevator.Go_To = new GameObject("Top");
        elevator.Go_To.transform.position = new Vector3(0, 10, 0);
        elevator.Speed = 5f;
        EngineHost.Step(0.02f);

        EngineHost.SendTrigger(elevator.gameObject, "OnTriggerEnter", body);
        // At Speed 5 the 10-unit climb takes 2 s, so 2.2 s brings the player to the top.
        EngineHost.Run(2.2f);
        Assert.InRange(player.transform.position.y, 9.8f, 10.01f);
        // On exit, the player's parent is restored to World.
        EngineHost.SendTrigger(elevator.gameObject, "OnTriggerExit", body);
        Assert.Same(world.transform, player.transform.parent);
        // The next entry sends the elevator back down to its start.
        EngineHost.SendTrigger(elevator.gameObject, "OnTriggerEnter", body);
        EngineHost.Run(2.2f);
        Assert.InRange(elevator.transform.position.y, 0f, 0.2f);
    }

    [Fact]
    public void PlatformMovesThePlayerWithItAndDropsItsExitRailingAtTheEnd()
    {
        var player = new GameObject("Player");
        player.tag = "Player";
        BoxCollider body = player.AddComponent<BoxCollider>();
        Moving_Platform platform = Make<Moving_Platform>("Platform");
        platform.gameObject.AddComponent<AudioSource>();
        platform.Go_To = new GameObject("End");
        platform.Go_To.transform.position = new Vector3(0, 0, 10);
        platform.Speed = 5f;
        platform.IsBiDirectional = false;
        platform.EntryRailing = new GameObject("EntryRailing");
        platform.EntryRailing.SetActive(false);
        platform.ExitRailing = new GameObject("ExitRailing");
        EngineHost.Step(0.02f);

        EngineHost.SendTrigger(platform.gameObject, "OnTriggerEnter", body);
        // Boarding raises the entry railing.
        Assert.True(platform.EntryRailing.activeSelf);
        EngineHost.Run(1f);
        // At Speed 5 along z, the player has moved about 5 units after 1 s and reaches the end at
        // 10 by 2.5 s.
        Assert.InRange(player.transform.position.z, 4.9f, 5.1f);
        EngineHost.Run(1.5f);
        Assert.InRange(player.transform.position.z, 9.8f, 10.01f);
        // At the end of the run, the exit railing is dropped and the platform's audio has stopped.
        Assert.False(platform.ExitRailing.activeSelf);
        Assert.False(platform.GetComponent<AudioSource>().isPlaying);
    }
}

/*
 * Moves the player with the joystick and the fly, zenith and animation buttons on a scene built by
 * Play, then checks position, camera field of view and sound sources. A joystick axis stays pushed
 * until a later joy command sets it back to 0, so each run pairs a push with its release.
 */
using UnityEngine;
using Xunit;

public class MoverTests : Play {
	[Fact]
	public void WalkMovesAlongForwardAndPlaysSteps() {
		Start();
		// The axis is held for three waits and then released, so the position checked below is
		// where the walk ends.
		Run("joy Move 1 0; wait 3; joy Move 0 0");
		Assert.Equal(1.07f, s.mover.transform.position.x, 2);
		Assert.Equal(3.4f, s.mover.transform.position.z, 2);
		Assert.Contains(s.mover.audioSources[0].lastShot, s.mover.stepsClips);
	}

	[Fact]
	public void WalkStopsAtDeepEdgeAndAbism() {
		Start();
		// A long push toward each edge leaves the player just inside it, between 9 and 10 on x and
		// between -10 and -9 on z, still at height 1.
		Run("joy Move 1 0; wait 60; joy Move 0 0");
		Assert.InRange(s.mover.transform.position.x, 9f, 10f);
		Run("joy Move 0 -1; wait 80; joy Move 0 0");
		Assert.InRange(s.mover.transform.position.z, -10f, -9f);
		Assert.Equal(1f, s.mover.transform.position.y, 2);
	}

	[Fact]
	public void StepperClimbsTheBlockInTheWay() {
		Start();
		// A half push forward meets a block, and the ten waits after release leave the player
		// standing on it at 2.5, with the jump clip on the second source.
		Run("joy Move 0 0.5; wait 45; joy Move 0 0; wait 10");
		Assert.Equal(2.5f, s.mover.transform.position.y, 2);
		Assert.InRange(s.mover.transform.position.z, 6f, 7f);
		Assert.Equal(s.mover.jumpClip, s.mover.audioSources[1].lastShot);
	}

	[Fact]
	public void FlyRisesWidensAndFollowsTheCamera() {
		Start();
		Run("press ButtonFly; wait 50");
		Assert.True(Mover.onFly);
		Assert.Equal(75f, s.cam.fieldOfView, 2);
		Assert.True(s.mover.flyButton.enabled);
		float y = s.mover.transform.position.y;
		// Pushing altitude up for ten waits raises the player more than a unit and sets the third
		// source's pitch to 2. Releasing it stops that source.
		Run("joy Altitude 0 1; wait 10");
		Assert.True(s.mover.transform.position.y > y + 1f);
		Assert.Equal(2f, s.mover.audioSources[2].pitch);
		Run("joy Altitude 0 0");
		Assert.False(s.mover.audioSources[2].isPlaying);
		Run("joy Move 0 1; wait 5");
		Assert.True(s.mover.transform.position.z > 5f);
	}

	[Fact]
	public void LandingGoesBackToWhereFlightBegan() {
		Start();
		Vector3 start = s.mover.transform.position;
		// The flight moves sideways before landing, so ending within 0.01 of the start shows the
		// landing returns to where flight began.
		Run("press ButtonFly; wait 50; joy Move 1 0; wait 10; joy Move 0 0; press ButtonFly; wait 40");
		Assert.False(Mover.onFly);
		Assert.True((s.mover.transform.position - start).magnitude < 0.01f);
		Assert.Equal(60f, s.cam.fieldOfView);
		Assert.Equal(0f, s.cam.transform.localEulerAngles.x, 2);
		Assert.Equal(0f, s.mover.whiteScreen.alpha);
	}

	[Fact]
	public void ZenithPutsThePlayerAboveTheHighestPoint() {
		Start();
		Run("press ZenithButton; wait 11");
		Assert.Equal(20f, s.mover.transform.position.y, 2);
		// With the engine's rotation order, an x of 78 tilts the camera's forward 78 degrees below
		// level.
		Assert.Equal(78f, s.cam.transform.eulerAngles.x, 1);
		Assert.InRange(s.mover.whiteScreen.alpha, 0.9f, 1f);
	}

	[Fact]
	public void AnimationButtonStartsTheAnimatorAhead() {
		Start();
		Animator figure = GameObject.Find("Figure").GetComponent<Animator>();
		// Three units to the side the button leaves looking unset; back at the start the same
		// press sets it.
		s.mover.transform.position += new Vector3(3f, 0f, 0f);
		Run("press PlayAnimationButton");
		Assert.False(figure.GetBool("looking"));
		s.mover.transform.position -= new Vector3(3f, 0f, 0f);
		Run("press PlayAnimationButton");
		Assert.True(figure.GetBool("looking"));
	}
}

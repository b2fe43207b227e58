/*
 * These tests drive the player book, three camera rigs and screen shake. Each test builds its
 * objects in a fresh scene, which the SceneTest constructor creates. It then sets values on the
 * static Input class, steps frames with Play (64 frames per second by default) or Host.PlayFrame,
 * and checks transforms, rigidbody velocity, animator parameters and public fields. The assembly
 * turns off parallel test runs, so Input and Cursor are not shared between tests running at once.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 10 to 14: flying the player book, the chase, free-look and orbit cameras, and screen shake.
/// </summary>
public class PlayerTests : SceneTest
{
	/// <summary>
	/// Builds the fixture shared by both flying tests: ground from Level.Ground, a camera, and a
	/// book with its rb, bookAnimator and groundMask fields set, so FlyingController never has to
	/// find them itself.
	/// </summary>
	static FlyingController Book(Vector3 position)
	{
		Level.Ground(new Vector3(1000, 1, 1000), 0);
		// A 90 degree yaw points the camera's forward at world +x, which is why the flight test
		// expects the book to face Vector3.right.
		new GameObject("camera", typeof(Camera)).transform.rotation = Quaternion.Euler(0, 90, 0);
		var book = new GameObject("book").AddComponent<FlyingController>();
		book.transform.position = position;
		book.rb = book.gameObject.AddComponent<Rigidbody>();
		book.bookAnimator = book.gameObject.AddComponent<Animator>();
		// The mask has only the bit for Level.GroundLayer set.
		book.groundMask = 1 << Level.GroundLayer;
		return book;
	}

	[Fact]
	public void BookLiftsOnJumpAndFliesAlongTheCameraHeading()
	{
		var book = Book(new Vector3(0, 10, 0));
		Input.SetAxis("Vertical", 1);
		Input.SetButton("Jump", true);

		// 256 steps of 1/64 s is four seconds of flight.
		Play(256);

		Near(Vector3.right, book.transform.forward, 0.01f);
		Assert.True(book.rb.velocity.y > 5);
		Assert.True(book.rb.velocity.x > 5);
		Assert.False(book.grounded);
		Assert.False(book.bookAnimator.GetBool("grounded"));
		Assert.True(book.bookAnimator.GetFloat("groundDistance") > 1);
		Assert.True(book.bookAnimator.GetFloat("speed") > 5);
		Assert.NotEqual(0f, book.bookAnimator.GetFloat("wings"));
	}

	[Fact]
	public void BookOnTheGroundIsGroundedAndMovesAlongIt()
	{
		var book = Book(new Vector3(0, 1, 0));
		Input.SetAxis("Vertical", 1);

		Play(64);

		Assert.True(book.grounded);
		// With precision 3, xUnit rounds both values to three decimals before comparing them.
		Assert.Equal(0f, book.groundDistance, 3);
		Assert.True(book.bookAnimator.GetBool("grounded"));
		Assert.Equal(0f, book.bookAnimator.GetFloat("wings"));
		Assert.Equal(0f, book.rb.velocity.y, 3);
		Assert.True(book.rb.velocity.x > 1);
	}

	[Fact]
	public void ChaseCameraBlendsToZoomOutWithSpeedAndToTheObstructedPresetWhenBlocked()
	{
		var target = new GameObject("target", typeof(Rigidbody));
		var cam = new GameObject("rig").AddComponent<FollowCam>();
		cam.zoomInOffset = new Vector3(0, 2, -5);
		cam.zoomOutOffset = new Vector3(0, 6, -20);
		cam.obstructedOffset = new Vector3(0, 1, -2);
		cam.zoomOutAngle = new Vector3(30, 0, 0);
		cam.speedMaxRange = 10;
		cam.speedLerpRate = 5;
		cam.camPosLerp = 64;
		cam.obstructionLerpRate = 5;
		cam.checkLayerMask = 1 << 9;
		cam.SetTarget(target.transform);

		// The target sits at the origin and does not move, so after eight frames the camera should
		// rest exactly at zoomInOffset.
		Play(8);
		Near(cam.zoomInOffset, cam.transform.position, 0.01f);

		// A new target far off is not read as a burst of speed.
		var other = new GameObject("other").transform;
		other.position = new Vector3(100, 0, 0);
		cam.SetTarget(other);
		Play(1);
		Near(other.position + cam.zoomInOffset, cam.transform.position, 0.01f);
		cam.SetTarget(target.transform);

		// A speed of 20 is twice speedMaxRange, so the blend should reach the full zoom-out offset
		// and its 30 degree pitch. The loose 0.5 tolerance allows for the target moving during the
		// two seconds.
		target.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 20);
		Play(128);
		Near(target.transform.position + cam.zoomOutOffset, cam.transform.position, 0.5f);
		Near(Quaternion.Euler(30, 0, 0) * Vector3.forward, cam.transform.forward, 0.01f);

		// Stopping the target keeps the wall fixed at the obstruction check point relative to it,
		// and removes the zoom-out so only the obstruction blend matters.
		target.GetComponent<Rigidbody>().velocity = Vector3.zero;
		var wall = new GameObject("wall", typeof(BoxCollider));
		// Layer 9 is the only bit in checkLayerMask, so the wall is the only collider the check
		// can hit.
		wall.layer = 9;
		wall.transform.position = target.transform.position + cam.obstructionCheckOffset;
		Play(256);
		Assert.True(cam.obstructed > 0.99f);
		Near(target.transform.position + cam.obstructedOffset, cam.transform.position, 0.2f);
	}

	[Fact]
	public void FreeLookCameraLocksTheCursorFollowsAndTurnsWithTheMouseOffStraightUp()
	{
		var target = new GameObject("target");
		target.transform.position = new Vector3(0, 5, 10);
		var cam = new GameObject("flight cam", typeof(Camera)).AddComponent<FlightCam>();
		cam.target = target.transform;
		cam.cam = cam.GetComponent<Camera>();

		Play(64);
		Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
		Assert.False(Cursor.visible);
		Near(target.transform.position, cam.transform.position, 0.01f);

		// Half a screen width, moved in one frame, turns the view at the next fixed step by half
		// of horizontalAngleMax.
		Input.SetAxis("Mouse X", Screen.width * 0.5f);
		Host.PlayFrame();
		Input.SetAxis("Mouse X", 0);
		Host.PlayFrame();
		// Half of horizontalAngleMax is 22.5, so the test expects horizontalAngleMax to be 45
		// degrees.
		Near(Quaternion.Euler(0, 22.5f, 0) * Vector3.forward, cam.targetRotation * Vector3.forward);

		// A pitch of 67.5 degrees has its height capped at 0.8 before it is normalized.
		Input.SetAxis("Mouse Y", Screen.height * 1.5f);
		Host.PlayFrame();
		Input.SetAxis("Mouse Y", 0);
		Host.PlayFrame();
		// A 67.5 degree pitch leaves a horizontal length of cos 67.5 ≈ 0.3827, whose square is
		// 0.1464. With the height capped at 0.8, the normalized y is 0.8 / √0.7864 ≈ 0.902.
		Assert.Equal(0.8f / System.MathF.Sqrt(0.64f + 0.1464f), (cam.targetRotation * Vector3.forward).y, 3);

		// Turning the component off must unlock and show the cursor, and turning it back on must
		// lock it again.
		cam.enabled = false;
		Assert.Equal(CursorLockMode.None, Cursor.lockState);
		Assert.True(Cursor.visible);
		cam.enabled = true;
		Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
	}

	[Fact]
	public void OrbitCameraTurnsWithDragAndKeysClampsPitchAndTracksTheTarget()
	{
		var target = new GameObject("target");
		target.transform.position = new Vector3(5, 0, 5);
		var orbit = new GameObject("pivot").AddComponent<OrbitCamera>();
		orbit.camTran = new GameObject("camera").transform;
		orbit.camTran.SetParent(orbit.transform, false);
		orbit.camTran.localPosition = new Vector3(0, 0, -10);
		orbit.target = target.transform;
		orbit.transform.rotation = Quaternion.Euler(30, 0, 0);

		// One frame runs with the right button up before the drag starts.
		Host.PlayFrame();
		Input.SetMouseButton(1, true);
		// Moving a quarter of the screen width while holding the button should add 45 degrees of
		// yaw.
		Input.mousePosition = new Vector3(Screen.width * 0.25f, 0, 0);
		Host.PlayFrame();
		Assert.Equal(45f, orbit.transform.rotation.eulerAngles.y, 2);

		Input.SetAxis("Horizontal", 1);
		Input.SetAxis("Vertical", 1);
		Play(256);
		// The keys keep the yaw turning past 90 degrees, while holding Vertical up drives the
		// pitch from 30 to its upper clamp of 45.
		Assert.True(orbit.transform.rotation.eulerAngles.y > 90);
		Assert.Equal(45f, orbit.transform.rotation.eulerAngles.x, 2);

		Input.SetAxis("Vertical", -1);
		Play(512);
		// Holding Vertical down for eight seconds settles the pitch at its lower clamp of 15
		// degrees.
		Assert.Equal(15f, orbit.transform.rotation.eulerAngles.x, 2);
		Near(target.transform.position, orbit.transform.position, 0.01f);
		Near((orbit.transform.position - orbit.camTran.position).normalized, orbit.camTran.forward);
	}

	[Fact]
	public void ShakeOffsetsTheCameraWithinItsAmountAndDecaysBackToZero()
	{
		var shake = new GameObject("camera").AddComponent<ScreenShake>();
		shake.AddScreenShake(0.5f);
		// The two shakes of 0.5 add up. One frame of decay leaves the total below 1 but at least
		// 0.5.
		shake.AddScreenShake(0.5f);

		Host.PlayFrame();
		Assert.InRange(shake.transform.localPosition.magnitude, 0, 1);
		Assert.InRange(shake.shake, 0.5f, 0.99f);

		// Setting a minimum below the current shake leaves it as it is. A minimum of 2 raises the
		// shake to exactly 2.
		shake.SetMinScreenShake(0.2f);
		Assert.InRange(shake.shake, 0.5f, 0.99f);
		shake.SetMinScreenShake(2);
		Assert.Equal(2f, shake.shake);

		// Two seconds must decay the shake to exactly zero and return the offset to the zero
		// vector.
		Play(128);
		Assert.Equal(0f, shake.shake);
		Assert.Equal(Vector3.zero, shake.transform.localPosition);
	}
}

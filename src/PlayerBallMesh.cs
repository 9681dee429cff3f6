using UnityEngine;

public class PlayerBallMesh : MonoBehaviour {

	[SerializeField]
	private Animator _BallSpinAnimator = null;

	[SerializeField]
	private Animator _BallMesh1MovementAnimator = null;

	public void MainBall (bool isInsideRoom) {
		if (!isInsideRoom) {
			_BallSpinAnimator.SetTrigger ("HalfSpin");
			_BallMesh1MovementAnimator.SetTrigger ("ArtificialFollow");
		} else {
			_BallSpinAnimator.SetTrigger ("EnterRoom");
		}
	}

	public void ArrivedInsideTheRoom () {
		_BallSpinAnimator.SetTrigger ("EnterRoom");
		_BallMesh1MovementAnimator.SetTrigger ("Test");
	}

	public void ArtificialBall () {
		_BallMesh1MovementAnimator.SetTrigger ("ArtificialFollow");
	}

	public void Special () {
		_BallMesh1MovementAnimator.SetTrigger ("Special");
	}
}

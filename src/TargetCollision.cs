using UnityEngine;

public class TargetCollision : MonoBehaviour {

	const float m_HeroSpeed = 6;

	public void OnDrawGizmosSelected() 
	{
		float directionAngles = transform.localEulerAngles.z;
		while (directionAngles < 0)
			directionAngles += 360.0f;
		
		// Only draws for directions between 90 and 270 degrees, where the cosine is negative.
		if (directionAngles <= 90f || directionAngles >= 270f)
			return;

		Transform parentTransform = transform.parent.transform;

		// Gets the exact horizontal distance the player is going to move between shooting & hitting an enemy
		float arrowSpeed = GameplayManager.m_TriggerArrowSpeed;
		float distanceX = Mathf.Abs(parentTransform.position.x - transform.position.x);
		float arrowSpeedX  = arrowSpeed * Mathf.Abs(Mathf.Cos(Mathf.Deg2Rad * directionAngles));
		// Share of the horizontal gap covered by the arrow against the hero. Arrow speed 18 gives
		// 18 / (18 + 6) = 0.75.
		float arrowShareX  = arrowSpeedX / (arrowSpeedX + m_HeroSpeed);
		float lastEnemyPos_X  = transform.position.x - distanceX * arrowShareX;
	
		//X = A * T;     A = X / T;     distY = A * SlowMo;    distY = heigh / Time;     heigh = distY * time
		Vector3 arrowDirection = Quaternion.AngleAxis(transform.localEulerAngles.z, Vector3.up) * Vector3.right;
		float deltaX = transform.position.x - lastEnemyPos_X;
		// Converts the horizontal offset into height using the direction's z to x ratio.
		float heigh = Mathf.Abs(deltaX / arrowDirection.x) * arrowDirection.z;
		float lastEnemyPos_Y = transform.position.y - heigh;

		
		Gizmos.DrawSphere(new Vector3(lastEnemyPos_X, lastEnemyPos_Y, 0), 1);
		Gizmos.color = Color.red;
		Gizmos.DrawLine(transform.position, new Vector3(lastEnemyPos_X, lastEnemyPos_Y, 0));
	}
}

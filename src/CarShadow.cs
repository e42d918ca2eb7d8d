/*
 * Draws a car's ground shadow as a five-point LineRenderer line. For a player car, it casts five
 * rays straight down from the parent car's position against the Terrain layer. For an AI car, it
 * copies the five points stored in a run item. InitFromCar must run before either update, because
 * both draw through the LineRenderer it finds.
 */
using UnityEngine;

public class CarShadow : MonoBehaviour
{
	/// <summary>
	/// The loops run over this length, so rayOffsetsX needs at least as many entries, and
	/// UpdateFromRunItem writes exactly five.
	/// </summary>
	public Vector3[] positions = new Vector3[ 5 ];
	
	private LineRenderer lineRenderer;
	
	// The ray origins, across the car's width, relative to the car's position.
	float[] rayOffsetsX = { -1.0f, -0.5f, 0.0f, 0.5f, 1.0f };
	
	float rayDistance = 10.0f;
	
	
	//--------
	public void InitFromCar()
	{
		
		lineRenderer = GetComponent<LineRenderer>();
		
	}
	//--------
	public void UpdateFromPlayerCar()
	{
		
		// A mask with only the Terrain layer's bit set, so the rays ignore the car's own
		// colliders.
		int layerMask = 1 << LayerMask.NameToLayer( "Terrain" );
		
		// Rays start from the parent car's position, not from the shadow object's own.
		Vector3 carPos = transform.parent.position;
		
		for( int i = 0; i < positions.Length; i++ ) {
			
			Vector2 origin = new Vector2( carPos.x + rayOffsetsX[ i ], carPos.y );
			
			// Rays reach at most 10 units down; for a car at (10, 3) over flat ground at y 0, the
			// points are (9, 0), (9.5, 0), (10, 0), (10.5, 0) and (11, 0).
			RaycastHit2D hit = Physics2D.Raycast( origin, Vector2.down, rayDistance, layerMask );
			
			// With no terrain below, the point stays at the ray's origin.
			if( hit.collider != null ) {
				positions[ i ] = hit.point;
			}
			else {
				positions[ i ] = origin;
			}
			
		}
		
		lineRenderer.positionCount = positions.Length;
		
		lineRenderer.SetPositions( positions );
		
	}
	//--------
	public void UpdateFromRunItem( RunItem item )
	{
		
		positions[ 0 ] = item.shadowPos0;
		positions[ 1 ] = item.shadowPos1;
		positions[ 2 ] = item.shadowPos2;
		positions[ 3 ] = item.shadowPos3;
		positions[ 4 ] = item.shadowPos4;
		
		lineRenderer.positionCount = positions.Length;
		
		lineRenderer.SetPositions( positions );
		
	}
	//--------
	
}

// Stand-in for the Unity engine's 2D physics, not the engine itself: bodies fall, take forces and drag, and their circles rest on edge colliders, not through them if continuous. No joints (a body under another body moves with it), no friction, no body-against-body contacts.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode2D
	{
		Force,
		Impulse
	}

	public enum CollisionDetectionMode2D
	{
		Discrete,
		Continuous
	}

	public class Rigidbody2D : Component
	{
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool isKinematic;
		public Vector2 velocity;
		public float angularVelocity;
		public Vector2 centerOfMass;
		public CollisionDetectionMode2D collisionDetectionMode;
		Vector2 force;
		float torque;

		// With auto mass, the mass is the density times the area of the body's own colliders.
		public bool useAutoMass
		{
			set
			{
				// Mass is worked out once, when true is set, and is not updated when colliders
				// change, unlike Unity.
				if( value )
				{
					mass = GetComponents<Collider2D>().Sum( c => c.density * c.Area() );
				}
			}
		}

		public Vector2 position { get { return transform.position; } set { transform.position = value; } }
		public float rotation { get { return transform.eulerAngles.z; } set { transform.rotation = Quaternion.Euler( 0f, 0f, value ); } }
		public Vector2 worldCenterOfMass { get { return transform.TransformPoint( centerOfMass ); } }

		public void MoveRotation( float angle ) { rotation = angle; }

		public void AddForce( Vector2 f, ForceMode2D mode = ForceMode2D.Force )
		{
			if( mode == ForceMode2D.Impulse )
			{
				velocity += f / mass;
			}
			else
			{
				force += f;
			}
		}

		public void AddTorque( float t ) { torque += t; }

		internal void Integrate( float dt )
		{
			velocity += ( Physics2D.gravity + force / mass ) * dt;
			// Torque is divided by mass here, where Unity divides it by the body's rotational
			// inertia.
			angularVelocity += torque / mass * Mathf.Rad2Deg * dt;
			force = Vector2.zero;
			torque = 0f;
			velocity *= 1f / ( 1f + drag * dt );
			angularVelocity *= 1f / ( 1f + angularDrag * dt );
			position += velocity * dt;
			rotation += angularVelocity * dt;
		}
	}

	public class Collider2D : Behaviour
	{
		public float density = 1f;
		public bool isTrigger;
		public Vector2 offset;
		internal readonly HashSet<Collider2D> touching = new HashSet<Collider2D>();

		internal virtual float Area() { return 0f; }
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal override float Area() { return Mathf.PI * radius * radius; }
	}

	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points;

		internal override float Area()
		{
			float sum = 0f;
			for( int i = 0; i < points.Length; i++ )
			{
				Vector2 a = points[ i ];
				Vector2 b = points[ ( i + 1 ) % points.Length ];
				sum += a.x * b.y - b.x * a.y;
			}
			return Mathf.Abs( sum ) * 0.5f;
		}
	}

	public class EdgeCollider2D : Collider2D
	{
		public Vector2[] points;

		internal IEnumerable<(Vector2 a, Vector2 b)> Segments()
		{
			for( int i = 0; i + 1 < points.Length; i++ )
			{
				yield return ( transform.TransformPoint( points[ i ] ), transform.TransformPoint( points[ i + 1 ] ) );
			}
		}

		internal Vector2 ClosestPoint( Vector2 p )
		{
			return Segments().Select( s => Physics2D.ClosestOnSegment( s.a, s.b, p ) ).OrderBy( q => ( q - p ).sqrMagnitude ).First();
		}
	}

	public struct JointSuspension2D
	{
		public float dampingRatio;
		public float frequency;
		public float angle;
	}

	public class WheelJoint2D : Behaviour
	{
		public JointSuspension2D suspension;
	}

	public struct ContactPoint2D
	{
		public Vector2 point;
	}

	public class Collision2D
	{
		public Vector2 relativeVelocity;
		public ContactPoint2D[] contacts;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public Vector2 normal;
		public float distance;
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2( 0f, -9.81f );
		public static bool queriesHitTriggers = true;
		const float contactSkin = 0.01f;

		static IEnumerable<EdgeCollider2D> Edges( int layerMask, bool withTriggers )
		{
			return EngineHost.LiveComponents().OfType<EdgeCollider2D>().Where( e => e.enabled && ( layerMask & ( 1 << e.gameObject.layer ) ) != 0 && ( withTriggers || !e.isTrigger ) );
		}

		internal static Vector2 ClosestOnSegment( Vector2 a, Vector2 b, Vector2 p )
		{
			Vector2 e = b - a;
			float t = Mathf.Clamp01( Vector2.Dot( p - a, e ) / e.sqrMagnitude );
			return a + e * t;
		}

		static float Cross( Vector2 a, Vector2 b ) { return a.x * b.y - a.y * b.x; }

		/// <summary>
		/// Only edge colliders are hit here, while Unity's raycast finds every kind of 2D collider.
		/// </summary>
		public static RaycastHit2D Raycast( Vector2 origin, Vector2 direction, float distance, int layerMask )
		{
			RaycastHit2D best = new RaycastHit2D { distance = float.MaxValue };
			foreach( EdgeCollider2D edge in Edges( layerMask, queriesHitTriggers ) )
			{
				Cast( edge, origin, direction.normalized, distance, ref best );
			}
			return best.collider != null ? best : new RaycastHit2D();
		}

		// Keeps in best the nearest crossing of the edge, its normal facing the ray.
		static void Cast( EdgeCollider2D edge, Vector2 origin, Vector2 d, float distance, ref RaycastHit2D best )
		{
			foreach( var s in edge.Segments() )
			{
				Vector2 e = s.b - s.a;
				float denom = Cross( d, e );
				if( Mathf.Abs( denom ) < 1e-6f )
				{
					continue;
				}
				float t = Cross( s.a - origin, e ) / denom;
				float u = Cross( s.a - origin, d ) / denom;
				if( t >= 0f && t <= distance && u >= 0f && u <= 1f && t < best.distance )
				{
					Vector2 n = new Vector2( -e.y, e.x ).normalized;
					best = new RaycastHit2D { collider = edge, point = origin + d * t, normal = Vector2.Dot( n, d ) > 0f ? -n : n, distance = t };
				}
			}
		}

		/// <summary>
		/// Only edge colliders are tested here as well, unlike Unity.
		/// </summary>
		public static Collider2D OverlapCircle( Vector2 point, float radius, int layerMask )
		{
			return Edges( layerMask, queriesHitTriggers ).FirstOrDefault( e => ( e.ClosestPoint( point ) - point ).magnitude <= radius );
		}

		// One step for every dynamic root body: motion, then its circles against the edges.
		internal static void Simulate( float dt )
		{
			foreach( Rigidbody2D rb in EngineHost.LiveComponents().OfType<Rigidbody2D>().ToArray() )
			{
				if( rb.isKinematic || rb.transform.parent?.GetComponentInParent<Rigidbody2D>() != null )
				{
					continue;
				}
				rb.Integrate( dt );
				foreach( CircleCollider2D circle in rb.GetComponentsInChildren<CircleCollider2D>().Where( c => c.enabled && !c.isTrigger && c.gameObject.activeInHierarchy ) )
				{
					foreach( EdgeCollider2D edge in Edges( ~0, true ) )
					{
						Vector2 centre = circle.transform.TransformPoint( circle.offset );
						// Continuous: a centre that went through the edge in this step goes back to the side it came from.
						RaycastHit2D crossed = new RaycastHit2D { distance = float.MaxValue };
						if( rb.collisionDetectionMode == CollisionDetectionMode2D.Continuous && !edge.isTrigger )
						{
							Cast( edge, centre - rb.velocity * dt, rb.velocity.normalized, rb.velocity.magnitude * dt, ref crossed );
						}
						if( crossed.collider != null )
						{
							rb.position += crossed.point + crossed.normal * contactSkin - centre;
							centre = crossed.point + crossed.normal * contactSkin;
						}
						Vector2 q = edge.ClosestPoint( centre );
						float d = ( centre - q ).magnitude;
						Vector2 n = d > 1e-6f ? ( centre - q ) / d : Vector2.up;
						Vector2 before = rb.velocity;
						if( d < circle.radius && !edge.isTrigger )
						{
							rb.position += n * ( circle.radius - d );
							float into = Vector2.Dot( rb.velocity, n );
							if( into < 0f )
							{
								rb.velocity -= n * into;
							}
						}
						bool touches = d <= circle.radius + contactSkin;
						if( touches && circle.touching.Add( edge ) )
						{
							if( edge.isTrigger )
							{
								rb.gameObject.SendMessage( "OnTriggerEnter2D", edge );
							}
							else
							{
								circle.gameObject.SendMessage( "OnCollisionEnter2D", new Collision2D { relativeVelocity = before, contacts = new[] { new ContactPoint2D { point = q } } } );
							}
						}
						else if( !touches && circle.touching.Remove( edge ) && !edge.isTrigger )
						{
							circle.gameObject.SendMessage( "OnCollisionExit2D", new Collision2D { relativeVelocity = rb.velocity, contacts = new ContactPoint2D[ 0 ] } );
						}
					}
				}
				foreach( Rigidbody2D child in rb.GetComponentsInChildren<Rigidbody2D>() )
				{
					child.velocity = rb.velocity;
				}
			}
		}
	}
}

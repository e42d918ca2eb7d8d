/*
 * Tests of two parts of the loaded scene: the auto grid layout's cell sizing with a fixed column
 * count and then a fixed row count, and the rain particle system's motion, bounds and sound after
 * the simulation is stepped.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RainGridTests : Level
{
	[Fact]
	public void TheGridFillsThePanelWithColumnsOrRowsFixed()
	{
		AutoGridLayout grid = Object.FindObjectOfType<AutoGridLayout>();
		LayoutRebuilder.ForceRebuildLayoutImmediate( grid.rectTransform );
		// 300 x 200, padding 5, spacing 10: 3 columns make 3 rows of 7 cells.
		Assert.Equal( 90f, grid.cellSize.x, 3 );
		// Height: 200 − 10 padding − 2 × 10 spacing = 170, split over 3 rows.
		Assert.Equal( 170f / 3f, grid.cellSize.y, 3 );
		DemoLevel.Set( grid, "m_IsColumn", false );
		DemoLevel.Set( grid, "m_Row", 2 );
		LayoutRebuilder.ForceRebuildLayoutImmediate( grid.rectTransform );
		// With 2 rows fixed, the 7 cells need 4 columns: (300 − 10 − 3 × 10) / 4 = 65 wide and
		// (200 − 10 − 10) / 2 = 90 tall.
		Assert.Equal( 65f, grid.cellSize.x, 3 );
		Assert.Equal( 90f, grid.cellSize.y, 3 );
	}

	[Fact]
	public void RainFallsWithItsVelocityInsideTheView()
	{
		RainHandler rain = Object.FindObjectOfType<RainHandler>();
		ParticleSystem system = rain.GetComponent<ParticleSystem>();
		ParticleSystem.Particle[] before = new ParticleSystem.Particle[ 100 ];
		ParticleSystem.Particle[] after = new ParticleSystem.Particle[ 100 ];
		Steps( 30 );
		Assert.True( rain.GetComponentInChildren<AudioSource>().isPlaying );
		system.GetParticles( before );
		EngineHost.Step();
		Assert.Equal( 100, system.GetParticles( after ) );
		int moved = 0;
		for( int i = 0; i < 100; i++ )
		{
			// Every particle must stay within the view's x bounds, with a margin of 3 units.
			Assert.InRange( after[ i ].position.x, rain.bottomLeft.x - 3f, rain.topRight.x + 3f );
			Assert.InRange( after[ i ].startColor.a, 0f, 1f );
			// A particle counts as moved only if its displacement matches vel × deltaTime under
			// Vector3's approximate equality. The test accepts up to 20 of the 100 that do not.
			moved += ( after[ i ].position - before[ i ].position ) == rain.vel * Time.deltaTime ? 1 : 0;
		}
		Assert.True( moved > 80 );
	}
}

/*
 * Exercises Form1 through reflection: helpers read and write its private fields, raise key events
 * through Control's protected handlers, and fire its two timers by invoking Timer.OnTick directly.
 * Tests call Started to get a running round, then step timer2 as frames and timer1 as a separate
 * count, and assert on the fields of the ship, enemy and bullets and on the label text. Each test
 * builds its own form, so tests share no state.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using WindowsApplication1;
using Xunit;

// Drives the real Form1 as the program wires it: key events, and timer ticks
// that come only when a test asks (there is no message loop).
public class Form1Tests
{
	/// <summary>
	/// Both visibilities are needed to reach private fields and the protected OnKeyDown and OnTick;
	/// a misspelled name makes GetField return null, and Get or Set then throws
	/// NullReferenceException.
	/// </summary>
	const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

	static object Get(object o, string name){ return o.GetType().GetField(name, all).GetValue(o); }
	static void Set(object o, string name, object v){ o.GetType().GetField(name, all).SetValue(o, v); }
	static object Ship(Form1 f){ return Get(f, "sh1"); }
	static object Enemy(Form1 f){ return Get(f, "en1"); }
	/// <summary>
	/// bl1 is read as a two-dimensional array, indexed by fan group first (0 to 49 in the loop
	/// below) and bullet within the fan second (0 to 7).
	/// </summary>
	static object Bullet(Form1 f, int i, int j){ return ((Array)Get(f, "bl1")).GetValue(i, j); }
	static string Label(Form1 f){ return ((Label)Get(f, "label1")).Text; }

	static void Key(Form1 f, Keys k, bool down){
		// Invoking the Control method still dispatches virtually, so any Form1 override runs and
		// the KeyDown or KeyUp event is raised.
		typeof(Control).GetMethod(down ? "OnKeyDown" : "OnKeyUp", all).Invoke(f, new object[]{ new KeyEventArgs(k) });
	}
	static void Tick(Form1 f, string timer, int n){
		object t = Get(f, timer);
		// OnTick raises Tick synchronously, so n calls run the handler n times in order, without
		// the timer being enabled.
		MethodInfo onTick = typeof(Timer).GetMethod("OnTick", all);
		for(int i=0; i<n; i++) onTick.Invoke(t, new object[]{ EventArgs.Empty });
	}
	static void Frames(Form1 f, int n){ Tick(f, "timer2", n); }

	static Form1 Started(){
		Form1 f = new Form1();
		// One timer1 tick comes first because, as the next test shows, a key pressed before it
		// leaves the prompt up.
		Tick(f, "timer1", 1);
		Key(f, Keys.Space, true); Key(f, Keys.Space, false);
		return f;
	}
	/// <summary>
	/// Writes the fields directly, bypassing any bounds that the movement code keeps.
	/// </summary>
	static void PlaceShip(Form1 f, int x, int y){ Set(Ship(f), "x", x); Set(Ship(f), "y", y); }
	static void ShipAt(Form1 f, int x, int y){
		Assert.Equal(x, Get(Ship(f), "x")); Assert.Equal(y, Get(Ship(f), "y"));
	}

	[Fact]
	public void OpensWithTitleBlackFieldAndPrompt(){
		using(Form1 f = new Form1()){
			Assert.Equal("豆STG", f.Text);
			Assert.Equal(Color.Black, ((PictureBox)Get(f, "pictureBox1")).BackColor);
			Assert.Equal("Press any key!!", Label(f));
		}
	}

	[Fact]
	public void KeyStartsRoundOnlyAfterFirstSecond(){
		using(Form1 f = new Form1()){
			Key(f, Keys.A, true);
			Frames(f, 1);
			Assert.Equal("Press any key!!", Label(f));
			Tick(f, "timer1", 1);
			Key(f, Keys.A, true);
			Frames(f, 1);
			Assert.Equal("0秒 3機 SCORE:0", Label(f));
		}
	}

	[Fact]
	public void ArrowsMoveShipUntilReleasedInsideField(){
		using(Form1 f = Started()){
			Key(f, Keys.Left, true); Key(f, Keys.Up, true);
			// From the reset spot 70,190, five diagonal frames reach 60,180, so the ship moves 2
			// pixels per axis per frame.
			Frames(f, 5);
			ShipAt(f, 60, 180);
			Key(f, Keys.Left, false); Key(f, Keys.Up, false);
			Frames(f, 5);
			ShipAt(f, 60, 180);
			Key(f, Keys.Left, true); Key(f, Keys.Up, true);
			// 150 frames would cover 300 pixels, so stopping at 0,0 and later at 138,208 shows the
			// edges clamp movement.
			Frames(f, 150);
			ShipAt(f, 0, 0);
			Key(f, Keys.Left, false); Key(f, Keys.Up, false);
			Key(f, Keys.Right, true); Key(f, Keys.Down, true);
			Frames(f, 150);
			ShipAt(f, 138, 208);
		}
	}

	[Fact]
	public void ShiftSlowsShip(){
		using(Form1 f = Started()){
			Key(f, Keys.Right | Keys.Shift, true);
			Frames(f, 5);
			// With Shift held, five frames move the ship 5 pixels, 1 per frame instead of 2.
			ShipAt(f, 75, 190);
		}
	}

	[Fact]
	public void EnemyFiresFansFromEitherEdgeThatLeaveTheField(){
		using(Form1 f = Started()){
			Frames(f, 1);
			int x = (int)Get(Enemy(f), "x");
			for(int j=0; j<8; j++){
				Assert.True((bool)Get(Bullet(f, 0, j), "visi"));
				Assert.Equal(j - 4, Get(Bullet(f, 0, j), "vx"));
			}
			Assert.Equal(x - 4, Get(Bullet(f, 0, 0), "x"));
			Frames(f, 7);
			// Seven frames later, group 7 starts 50 pixels to the right of the first fan and falls
			// 8 per frame.
			Assert.Equal(x + 50 - 4, Get(Bullet(f, 7, 0), "x"));
			Assert.Equal(8, Get(Bullet(f, 7, 0), "vy"));
			Frames(f, 20);
			Assert.False((bool)Get(Bullet(f, 0, 0), "visi"));
			Assert.NotEqual(5, Get(Enemy(f), "y"));
		}
	}

	[Fact]
	public void EnemyHoldsFireWhileSidestepping(){
		using(Form1 f = Started()){
			// Starting count_t at 6 makes the enemy sidestep to x 53, and no fan is fired in group
			// 7.
			Set(f, "count_t", 6);
			Frames(f, 8);
			Assert.Equal(53, Get(Enemy(f), "x"));
			Assert.False((bool)Get(Bullet(f, 7, 0), "visi"));
		}
	}

	[Fact]
	public void TouchingEnemyAfterGraceCostsLifeAndResetsShip(){
		using(Form1 f = Started()){
			// After two timer1 ticks the touch at 60,15 is still free; it costs a life only after
			// the third tick.
			Tick(f, "timer1", 2);
			PlaceShip(f, 60, 15);
			Frames(f, 1);
			Assert.Equal(3, Get(Ship(f), "life"));
			Tick(f, "timer1", 1);
			Frames(f, 1);
			Assert.Equal(2, Get(Ship(f), "life"));
			ShipAt(f, 70, 190);
			PlaceShip(f, 60, 15);
			Frames(f, 1);
			Assert.Equal(2, Get(Ship(f), "life"));
		}
	}

	[Fact]
	public void BulletHitsOnlyInsideInnerMargin(){
		using(Form1 f = Started()){
			Frames(f, 1);
			Tick(f, "timer1", 3);
			// All bullets are hidden so that only the parked one can hit.
			for(int i=0; i<50; i++) for(int j=0; j<8; j++) Set(Bullet(f, i, j), "visi", false);
			object b = Bullet(f, 1, 1);
			b.GetType().GetMethod("change").Invoke(b, new object[]{ 65, 150, 0, 0 });
			Set(b, "visi", true);
			PlaceShip(f, 70, 150);
			Frames(f, 1);
			// At a gap of 5 pixels the bullet misses; at a gap of 4 it hits.
			Assert.Equal(3, Get(Ship(f), "life"));
			PlaceShip(f, 69, 150);
			Frames(f, 1);
			Assert.Equal(2, Get(Ship(f), "life"));
		}
	}

	[Fact]
	public void ScoreAddsLivesEachFrame(){
		using(Form1 f = Started()){
			// The first frame shows a score of 0, and the three frames after it add 3 lives each:
			// 3 × 3 = 9.
			Frames(f, 3);
			Tick(f, "timer1", 1);
			Frames(f, 1);
			Assert.Equal("1秒 3機 SCORE:9", Label(f));
		}
	}

	[Fact]
	public void RoundEndsAtTimeOrNoLivesAndKeyRetries(){
		using(Form1 f = Started()){
			Frames(f, 1);
			Tick(f, "timer1", 60);
			Frames(f, 1);
			Assert.Equal("Score:3pt. Retry?", Label(f));
			Assert.Equal(0, Get(f, "count_t"));
			Assert.Equal(45, Get(Enemy(f), "x"));
			Key(f, Keys.A, true);
			Frames(f, 1);
			Assert.Equal("0秒 3機 SCORE:0", Label(f));
			// With one life left, a touch after the grace period ends the round, and the retry
			// screen shows life back at 3.
			Set(Ship(f), "life", 1);
			Tick(f, "timer1", 3);
			PlaceShip(f, 60, 25);
			Frames(f, 1);
			Assert.Equal("Score:3pt. Retry?", Label(f));
			Assert.Equal(3, Get(Ship(f), "life"));
		}
	}
}

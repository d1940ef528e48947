/*
 * A small Windows Forms dodging game. A 17 ms timer drives each frame: it moves the player square
 * from arrow-key flags, moves the enemy rectangle, fires fans of bullets from the enemy's sides,
 * redraws the picture box and tests for collisions. A one-second timer counts the seconds of a
 * round and the time since the last hit. The key handlers start a round and set or clear the flags
 * that the frame tick reads. A round ends at zero lives or after maxt seconds, and its state is
 * reset for the next key press.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace WindowsApplication1
{
public class Form1 : System.Windows.Forms.Form
{
	private Keys ch = Keys.None;
	/// <summary>
	/// Bounds for player movement and for culling bullets inside the 150x216 picture box.
	/// </summary>
	const int xmax = 138;const int ymax = 208;
	const int bl_num = 50;const int bl_way = 8;
	/// <summary>
	/// count_t counts the seconds of the running round; count_ts swings between about -11 and 11
	/// and drives the enemy's vertical bobbing.
	/// </summary>
	private int count_t = 0;private int count_ts = 0;
	const int maxt = 60;
	/// <summary>
	/// Seconds since the last hit or start. Hits are ignored until it exceeds 2, and a key starts a
	/// round only once it is above 0.
	/// </summary>
	private int count_d = 0;
	private bool start = false;
	private bool s1 = false;

	private int now_bln = 0;
	private bool atfirst = true;

	private class myship{
		public bool slow = false;
		public int life = 3;
		public int x = 70;	 public int y = 190;
		public int size = 5;
		public int speed = 2;//normal speed of my are 2.
		public int sl_speed = 1;//slow speed is 1.
		public double score = 0;

		public bool up1 = false;		public bool down1 = false;
		public bool left1 = false;		public bool right1 = false;
	}
	
	private class bullet{
		public int x = 0;		public int y = 0;
		public int size = 7;
		public int vx = 0;		public int vy = 0;
		public bool visi = false;
		public void change(int x1, int y1, int vx1, int vy1){
			x = x1;y = y1;
			vx = vx1;vy = vy1;
		}
		public void move(){
			// A bullet more than its own size outside the area is hidden, not moved; a visible
			// bullet advances by its velocity once per frame.
			if(x<-size || y<-size || x>(xmax+size) || y>(ymax+size))
				visi = false;
			else if(visi == true){
				x += vx;y += vy;}	
		}
	}
	private class enemy{
		public int x = 45;
		public int y = 5;
		public int width = 50;public int height = 30;
		public int yd = 20;//y-destination.
		public bool shoot = true;//while main x = side of enemy, not shoot.
	}
	myship sh1 = new myship();
	enemy en1 = new enemy();
	/// <summary>
	/// 50 volley rows of 8 bullets each; a row is overwritten whenever its index is reused.
	/// </summary>
	bullet[,] bl1 = new bullet[bl_num,bl_way];
	private System.Windows.Forms.Timer timer1;
	private System.Windows.Forms.Label label1;
	private System.Windows.Forms.PictureBox pictureBox1;
	private System.Windows.Forms.Timer timer2;
	/// <summary>
	/// Shrinks the player's hitbox against bullets by 2 pixels on each side.
	/// </summary>
	private int inter = 2;
	/// <summary>
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.IContainer components;
	
	public Form1()
	{
		//
		// Required for Windows Form Designer support
		//
		InitializeComponent();
		
		pictureBox1.BackColor = System.Drawing.Color.Black;
		label1.Text = "Press any key!!";
	}
	
	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if (components != null) 
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}
	#region Windows Form Designer generated code
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.timer1 = new System.Windows.Forms.Timer(this.components);
		this.label1 = new System.Windows.Forms.Label();
		this.pictureBox1 = new System.Windows.Forms.PictureBox();
		this.timer2 = new System.Windows.Forms.Timer(this.components);
		this.SuspendLayout();
		// 
		// timer1
		// 
		this.timer1.Enabled = true;
		this.timer1.Interval = 1000;
		this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
		// 
		// label1
		// 
		this.label1.Font = new System.Drawing.Font("MS UI Gothic", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
		this.label1.Location = new System.Drawing.Point(0, 0);
		this.label1.Name = "label1";
		this.label1.Size = new System.Drawing.Size(144, 16);
		this.label1.TabIndex = 0;
		this.label1.Text = "label1";
		// 
		// pictureBox1
		// 
		this.pictureBox1.Location = new System.Drawing.Point(0, 16);
		this.pictureBox1.Name = "pictureBox1";
		this.pictureBox1.Size = new System.Drawing.Size(150, 216);
		this.pictureBox1.TabIndex = 1;
		this.pictureBox1.TabStop = false;
		// 
		// timer2
		// 
		this.timer2.Enabled = true;
		this.timer2.Interval = 17;
		this.timer2.Tick += new System.EventHandler(this.timer2_Tick);
		// 
		// Form1
		// 
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
		this.ClientSize = new System.Drawing.Size(144, 230);
		this.Controls.Add(this.pictureBox1);
		this.Controls.Add(this.label1);
		this.MaximizeBox = false;
		this.Name = "Form1";
		this.Text = "豆STG";
		this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Form1_KeyDown);
		this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Form1_KeyUp);
		this.ResumeLayout(false);

	}
	#endregion
	
	/// <summary>
	/// The main entry point for the application.
	/// </summary>
	[STAThread]
	static void Main() 
	{
		Application.Run(new Form1());
	}
	
	private void hit(){
		// Resetting count_d grants about three seconds without hits, because collisions are
		// skipped until count_d reaches 3.
		sh1.x = 70;sh1.y = 190;sh1.life--;count_d=0;
	}
	private void timer1_Tick(object sender, System.EventArgs e)
	{
		if(count_t < maxt && start) count_t++;
		count_d++;
	}

	private void timer2_Tick(object sender, System.EventArgs e)
	{
		// Runs on the first frame and again after each round end, which sets atfirst back to true.
		if(atfirst){//this should show only at the first.
			for(int i=0; i<bl_num; i++){
				for(int j=0;j<bl_way;j++)
					bl1[i,j] = new bullet();
			
			}//for looping 2.
			atfirst = false;
			sh1.score = 0;
		}//if first
		int div = bl_way;
		// maxt/div is 60/8 = 7 with integer division, so a volley fires every 7th frame into row
		// now_bln%38. For example, at frame 7 the row is 7 and a is 1: the volley fires from the
		// right edge with vx -4..3 and vy 8..1. At frame 14 it fires from the left edge with vy
		// 0..7.
		if(now_bln%(maxt/div) == 0){
			int num = now_bln % (div + 30);
			int a = now_bln%2;
			if(en1.shoot == true){
				for(int i=0;i<bl_way;i++){
					if(a==1) bl1[num,i].change(en1.x + en1.width*a,en1.y+en1.height/2,i-bl_way/2,bl_way-i);
					else bl1[num,i].change(en1.x + en1.width*a,en1.y+en1.height/2,i-bl_way/2,i);

					bl1[num,i].visi = true;
				}//for looping 2.
			}//if shoot
		}
		now_bln++;

		if(start == true){
			this.label1.Text = count_t + "秒 " + sh1.life +"機 " + "SCORE:" + sh1.score;
			int speed;
			// While Shift is held, movement drops from 2 to 1 pixel per frame.
			if(sh1.slow == false) speed = sh1.speed;else speed = sh1.sl_speed;
			
			if(sh1.up1 == true && sh1.y>0) sh1.y -= speed;
			if(sh1.down1 == true && sh1.y<ymax) sh1.y += speed;
			if(sh1.left1 == true && sh1.x>0) sh1.x -= speed;
			if(sh1.right1 == true && sh1.x<xmax) sh1.x += speed;

			Pen p = new Pen(Color.White);
			Graphics g = pictureBox1.CreateGraphics();

			g.Clear(Color.Black);
			g.DrawRectangle(p,sh1.x,sh1.y,sh1.size,sh1.size);

			//count_ts
			if(count_ts>10) s1 = true;
			if(count_ts<-10) s1 = false;
			// count_ts ramps up to 11, then down to -11, and back. Integer division by 3 makes the
			// enemy drift down, then up, and stand still while |count_ts| < 3.
			if(s1==true) count_ts-= 1; else count_ts+= 1;

			en1.y += count_ts/3;

			// With d = 8, the test holds only for ms 6 and 30 (move right) and for ms 14 and 22
			// (move left). During those seconds the enemy moves 1 px per frame and holds its fire.
			int ms = count_t%(bl_way*4);
			const int d = bl_way;
			if((ms>d-3&&ms<d-1)||(ms>4*d-3&&ms<4*d-1)){en1.x += 1;en1.shoot = false;}//right
			else if((ms>2*d-3&&ms<2*d-1)||(ms>3*d-3&&ms<3*d-1)){en1.x -= 1;en1.shoot = false;}
			else en1.shoot = true;//while main x = side of the enemy, not shoot.
			p.Color = Color.YellowGreen;
			g.DrawRectangle(p,en1.x,en1.y,en1.width,en1.height);

			for(int i=0; i<bl_num; i++){
				for(int j=0; j<bl_way; j++)
				if(bl1[i,j].visi == true){
					bl1[i,j].move();
					p.Color = Color.Pink;
					g.DrawEllipse(p,bl1[i,j].x,bl1[i,j].y,bl1[i,j].size,bl1[i,j].size);
					SolidBrush sb = new SolidBrush(Color.Pink);
					g.FillEllipse(sb,bl1[i,j].x,bl1[i,j].y,bl1[i,j].size,bl1[i,j].size);
				}
			}//for looping at bullets.

			//hit to enemy!
			if(count_d>2){
			// Touching the enemy body takes priority: bullets are not tested in a frame in which
			// the player overlaps the enemy.
			if(en1.x-sh1.size < sh1.x && sh1.x < en1.x+en1.width && en1.y-sh1.size < sh1.y && sh1.y < en1.y+en1.height){
				this.hit();
			}else{//hit to me!
				for(int i=0; i<bl_num; i++){
					for(int j=0; j<bl_way; j++)
					if(bl1[i,j].visi == true){
						int x=bl1[i,j].x;
						int y=bl1[i,j].y;
						int s=bl1[i,j].size;
						if(x-sh1.size < sh1.x-inter && sh1.x+inter < x+s && y-sh1.size < sh1.y-inter && sh1.y+inter < y+s){
							this.hit();
						}
					}
				}//for looping at bullets.
			}//if enemy or else
			}//if count_d to avoid hit continuously.

			// The label keeps the final score; the score itself is cleared on the next frame
			// through atfirst.
			if(sh1.life==0 || count_t==maxt){
				start = false;
				this.label1.Text = "Score:"+ sh1.score+"pt. Retry?";
				g.Clear(Color.Black);
				sh1.life = 3;
				count_t = 0;
				en1.x = 45;
				en1.y = 20;
				atfirst = true;
				now_bln = 0;
			}
			// Each frame adds the remaining lives, so keeping more lives makes the score grow
			// faster.
			sh1.score+=sh1.life;
		}//if start = true;
	}
	
	private void Form1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
	{
		// Because hit() zeroes count_d, a key held at the moment of the last death cannot restart
		// a round before the next one-second tick.
		if(start == false && count_d>0){ start = true; count_d=0;}
		ch = e.KeyCode;
		if(e.Shift) sh1.slow = true;

		switch(ch){
			case Keys.Up:		sh1.up1 = true;break;
			case Keys.Down:		sh1.down1 = true;break;
			case Keys.Left:		sh1.left1 = true;break;
			case Keys.Right:	sh1.right1 = true;break;
		}
	}

	private void Form1_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
	{
		ch = e.KeyCode;
		// Releasing any key clears slow mode, not only Shift.
		sh1.slow = false;
		switch(ch){
			case Keys.Up:		sh1.up1 = false;break;
			case Keys.Down:		sh1.down1 = false;break;
			case Keys.Left:		sh1.left1 = false;break;
			case Keys.Right:	sh1.right1 = false;break;
		}
	}
}
}

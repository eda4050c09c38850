/*
 * Windows Forms window that hosts one Car and drives it. A 20 ms timer advances the Physics
 * singleton by 0.01 per tick, applies held arrow keys as control steps, then repaints. Arrow keys
 * only set flags, so holding one repeats its step on every tick until key-up, while Space, PageUp
 * and PageDown act directly on each key-down event. OnPaint clears to white, draws the key help
 * text and has the car draw itself.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Racing.Common;

namespace Racing
{
	public class Form1 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Timer timer1;
		private System.ComponentModel.IContainer components;
		private bool UP = false;
		private bool DOWN = false;
		private bool LEFT = false;
		private bool RIGHT = false;
		
		private Car _car = new Car();
		private Font _font = new Font("宋体",9);
		public Form1()
		{
			//
			// Windows Form 设计器支持所必需的
			//
			InitializeComponent();

			// Double buffering, with all painting done in OnPaint, keeps the full repaint on every
			// tick from flickering.
			this.SetStyle(ControlStyles.DoubleBuffer,true);
			this.SetStyle(ControlStyles.UserPaint,true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint,true);
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
				// The form created this font, so it disposes it here.
				_font.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.timer1.Interval = 20;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			//
			// Form1
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(292, 270);
			this.Name = "Form1";
			this.Text = "Form1";
			this.Load += new System.EventHandler(this.Form1_Load);

		}
		#endregion

		/// <summary>
		/// 应用程序的主入口点。
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new Form1());
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			base.OnPaint(e);

			e.Graphics.Clear(Color.White);

			e.Graphics.DrawString("加速--Up",_font,Brushes.Black,8,8);
			e.Graphics.DrawString("减速--Down",_font,Brushes.Black,8,20);
			e.Graphics.DrawString("左转--Left",_font,Brushes.Black,8,32);
			e.Graphics.DrawString("右转--Right",_font,Brushes.Black,8,44);
			e.Graphics.DrawString("放大--PageUp",_font,Brushes.Black,8,56);
			e.Graphics.DrawString("缩小--PageDown",_font,Brushes.Black,8,68);
			e.Graphics.DrawString("PS:这个模拟程序还没有做完，只是个半成品",_font,Brushes.Red,8,92);
			// After Invalidate() the clip rectangle covers the whole client area, so the car's
			// world origin sits at the window centre; a partial repaint would pass a smaller area.
			_car.Show(e.Graphics,e.ClipRectangle.Width,e.ClipRectangle.Height);
		}

		private void Form1_Load(object sender, System.EventArgs e)
		{
			// Fill the primary screen's working area, then start the simulation timer.
			this.Left = 0;this.Top = 0;
			this.Width = Screen.PrimaryScreen.WorkingArea.Width;
			this.Height = Screen.PrimaryScreen.WorkingArea.Height;
			timer1.Enabled = true;
		}

		protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
		{
			// KeyData includes modifier keys, so Shift+Up, for example, matches none of these
			// cases.
			switch(e.KeyData)
			{
				case Keys.Up:
					UP = true;
					break;
				case Keys.Down:
					DOWN = true;
					break;
				case Keys.Left:
					LEFT = true;
					break;
				case Keys.Right:
					RIGHT = true;
					break;
				case Keys.Space:
					_car.CarBrake();
					break;
				case Keys.PageUp:
					_car.Bigger();
					break;
				case Keys.PageDown:
					_car.Smaller();
					break;
				default:
					break;
			}
			base.OnKeyDown(e);
		}

		protected override void OnKeyUp(System.Windows.Forms.KeyEventArgs e)
		{
			// Only the four held-key flags need clearing; the other keys act once per key-down.
			switch(e.KeyData)
			{
				case Keys.Up:
					UP = false;
					break;
				case Keys.Down:
					DOWN = false;
					break;
				case Keys.Left:
					LEFT = false;
					break;
				case Keys.Right:
					RIGHT = false;
					break;
				default:
					break;
			}
			base.OnKeyUp(e);
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			if(_car != null)
			{
				// Physics runs before this tick's inputs, so control changes take effect on the
				// next step.
				Physics.GetInstance().DoPhysics(_car, 0.01f);
				if(UP)
					_car.ThrottleUp();
				if(DOWN)
					_car.ThrottleDown();
				if(LEFT)
					_car.TurnLeft();
				if(RIGHT)
					_car.TurnRight();

			}
			// Queues a repaint of the whole client area, which calls OnPaint.
			Invalidate();	
		}
	}
}

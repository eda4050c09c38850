/*
 * Holds one car's fixed dimensions and changing motion state, turns key-driven control steps into
 * throttle, brake and steering values, and draws the car with System.Drawing. Physics reads the
 * controls and dimensions each tick and writes back velocity, position, angle and angular
 * velocity, changing in place the Vector2 objects that PositionWC and VelocityWC return. Show then
 * projects the current state onto the screen at the zoom held in _scale. It rotates the body and
 * wheel rectangles by the heading and marks slipping wheels using the Physics singleton's flags.
 */
using System;
using System.Drawing;

namespace Racing.Common
{
	public class Car
	{
		protected float _wheelbase; 
		protected float _CGtoFront; 
		protected float _CGtoRear;
		protected float _heightOfCM;
		protected float _mass;
		protected float _inertia;
		protected float _length;
		protected float _width;
		protected float _wheelWidth;
		protected float _wheelLength;
		protected Vector2 _position_WC;
		protected Vector2 _velocity_WC;
		protected float _angle;
		protected float _angularvelocity;
		protected float _steerAngle;
		protected float _throttle;
		protected float _brake;
		/// <summary>
		/// Screen-space centre of the car, rewritten on every Show call.
		/// </summary>
		protected Vector2 _screen_pos = new Vector2();
		/// <summary>
		/// Pixels per world unit; Bigger and Smaller keep it between 10 and 100 in steps of 10.
		/// </summary>
		protected float _scale = 10;

		public Car()
		{
			InitCarData();
			_position_WC = new Vector2();
			_velocity_WC = new Vector2();
			_angle = 0;
			_angularvelocity = 0;
			_steerAngle = 0;
			_throttle = 0;
			_brake = 0;
		}
		protected void InitCarData()
		{
			_CGtoFront = 1.0f;
			_CGtoRear = 1.0f;
			// Wheelbase is derived from the two CG distances, here 1 + 1 = 2, so it must be
			// computed after both are set.
			_wheelbase = _CGtoRear + _CGtoFront;
			_heightOfCM = 1.0f;
			_mass = 1500.0f;
			_inertia = 1500.0f;
			_width = 1.5f;
			_length = 3.0f; 
			_wheelLength = 0.7f;
			_wheelWidth = 0.3f;
		}

		public float Wheelbase
		{
			get{return _wheelbase;}
		}
		public float Width
		{
			get{return _width;}
		}
		public float WheelLength
		{
			get{return _wheelLength;}
		}
		public float WheelWidth
		{
			get{return _wheelWidth;}
		}

		public float Angle
		{
			get
			{
				return _angle;
			}
			set
			{
				_angle = value;
			}
		}

		public float AngularVelocity
		{
			get
			{
				return _angularvelocity;
			}
			set
			{
				_angularvelocity = value;
			}
		}

		public float Brake
		{
			get
			{
				return _brake;
			}
		}

		public float CGtoFront
		{
			get
			{
				return _CGtoFront;
			}
		}

		public float CGtoRear
		{
			get
			{
				return _CGtoRear;
			}
		}

		public float HeightOfCM
		{
			get
			{
				return _heightOfCM;
			}
		}

		public float Mass
		{
			get
			{
				return _mass;
			}
		}

		/// <summary>
		/// Returns the car's own Vector2 rather than a copy, so a caller that writes X or Y moves
		/// the car; Physics relies on this to integrate position.
		/// </summary>
		public Vector2 PositionWC
		{
			get
			{
				return _position_WC;
			}
		}

		public float SteerAngle
		{
			get
			{
				return _steerAngle;
			}
		}

		public float Inertia
		{
			get
			{
				return _inertia;
			}
		}

		public float Length
		{
			get
			{
				return _length;
			}
		}

		public Vector2 VelocityWC
		{
			get
			{
				return _velocity_WC;
			}
		}
		
		public float Throttle
		{
			get
			{
				return _throttle;
			}
		}

		/// <summary>
		/// Each call adds 10 until throttle reaches 100 (90 passes the check, 100 does not), and
		/// releases any brake left by CarBrake.
		/// </summary>
		public void ThrottleUp()
		{
			_brake = 0.0f;
			if(_throttle < 100.0f)
				_throttle+=10.0f;
		}

		/// <summary>
		/// Starting from a multiple of 10, the steps stop at 0, so throttle never goes negative;
		/// the brake is left as it is.
		/// </summary>
		public void ThrottleDown()
		{
			if(_throttle >=10.0f)
				_throttle-=10.0f;
		}

		/// <summary>
		/// Brake stays at 100 until ThrottleUp clears it; ThrottleDown does not.
		/// </summary>
		public void CarBrake()
		{
			_brake = 100.0f;

			_throttle = 0.0f;
		}
		/// <summary>
		/// Steers by pi/32 (5.625 degrees) per call; the limit is checked before each step, so the
		/// angle cannot go more than one step past 45 degrees.
		/// </summary>
		public void TurnLeft()
		{
			if(_steerAngle > (-45.0*Math.PI/180.0))
				_steerAngle -= (float)Math.PI/32.0f;
		}
		/// <summary>
		/// Mirror of TurnLeft towards positive angles.
		/// </summary>
		public void TurnRight()
		{
			if(_steerAngle < (45.0*Math.PI/180.0))
				_steerAngle += (float)Math.PI/32.0f;
		}

		public void Bigger()
		{
			if(_scale < 100.0f)
				_scale += 10.0f;
		}
		public void Smaller()
		{
			if(_scale > 10.0f)
				_scale -= 10.0f;

		}

		public void Show(System.Drawing.Graphics graphics,int SCREEN_W,int SCREEN_H)
		{
			Vector2[] car_body = new Vector2[4];
			Vector2[] car_wheel = new Vector2[4];
			car_body[0] = new Vector2();
			car_body[1] = new Vector2();
			car_body[2] = new Vector2();
			car_body[3] = new Vector2();
			car_wheel[0] = new Vector2();
			car_wheel[1] = new Vector2();
			car_wheel[2] = new Vector2();
			car_wheel[3] = new Vector2();

			float sn = (float)Math.Sin(_angle);
			float cs = (float)Math.Cos(_angle);
			// World to screen: scale, put the world origin at the screen centre and flip Y because
			// screen Y grows downward. For example, position (5, -3) at scale 10 on an 800x600
			// area gives (450, 330). The loops below then wrap the point onto the screen, so X =
			// -20 becomes 780 and a car leaving one edge reappears at the opposite one.
			_screen_pos.X = _position_WC.X * _scale + SCREEN_W/2;
			_screen_pos.Y = -(_position_WC.Y) * _scale + SCREEN_H/2;

			while(_screen_pos.Y<0) _screen_pos.Y +=SCREEN_H;
			while(_screen_pos.Y>SCREEN_H) _screen_pos.Y -=SCREEN_H;
			while(_screen_pos.X<0) _screen_pos.X +=SCREEN_W;
			while(_screen_pos.X>SCREEN_W) _screen_pos.X -=SCREEN_W;

			// Body corners around the centre in car space, with width across X and length along Y.
			car_body[0].X = -_width / 2;
			car_body[0].Y = -_length / 2;
			car_body[1].X = _width / 2;
			car_body[1].Y = -_length / 2;
			car_body[2].X = _width / 2;
			car_body[2].Y = _length / 2;
			car_body[3].X = -_width / 2;
			car_body[3].Y = _length / 2;

			
			Vector2 temp = new Vector2();
			// Standard 2D rotation by the heading; temp keeps the unrotated X available while the
			// new Y is computed.
			for(int i = 0;i <= 3;i++)
			{
				temp.X = cs * car_body[i].X - sn * car_body[i].Y;
				temp.Y = sn * car_body[i].X + cs * car_body[i].Y;
				car_body[i].X = temp.X;
				car_body[i].Y = temp.Y;
			}
			// Scale only after rotating, then move to the wrapped screen centre.
			for(int i = 0;i<=3;i++)
			{
				car_body[i].X *=_scale;
				car_body[i].Y *=_scale;
				car_body[i].X += _screen_pos.X;
				car_body[i].Y += _screen_pos.Y;
			}
			graphics.DrawLine(System.Drawing.Pens.Black,car_body[0].X,car_body[0].Y,car_body[1].X,car_body[1].Y);
			graphics.DrawLine(System.Drawing.Pens.Black,car_body[1].X,car_body[1].Y,car_body[2].X,car_body[2].Y);
			graphics.DrawLine(System.Drawing.Pens.Black,car_body[2].X,car_body[2].Y,car_body[3].X,car_body[3].Y);
			graphics.DrawLine(System.Drawing.Pens.Black,car_body[3].X,car_body[3].Y,car_body[0].X,car_body[0].Y);

			// Wheel centres sit at the body's side edges, with the front axle at -CGtoFront and
			// the rear axle at +CGtoRear along the length.
			car_wheel[0].X = -_width/2;
			car_wheel[0].Y = -_CGtoFront;
			car_wheel[1].X = _width/2;
			car_wheel[1].Y = -CGtoFront;
			car_wheel[2].X = _width/2;
			car_wheel[2].Y = CGtoRear;
			car_wheel[3].X = -_width/2;
			car_wheel[3].Y = CGtoRear;

			for(int i = 0;i <= 3;i++)
			{
				temp.X = cs * car_wheel[i].X - sn * car_wheel[i].Y;
				temp.Y = sn * car_wheel[i].X + cs * car_wheel[i].Y;
				car_wheel[i].X = temp.X;
				car_wheel[i].Y = temp.Y;
			}
			for(int i = 0;i<=3;i++)
			{
				car_wheel[i].X *=_scale;
				car_wheel[i].Y *=_scale;
				car_wheel[i].X += _screen_pos.X;
				car_wheel[i].Y += _screen_pos.Y;
			}
			// Front wheels (0, 1) show the Physics front slip flag and rear wheels (2, 3) the rear
			// one; positions are truncated to whole pixels.
			draw_wheel(0,graphics,(int)(car_wheel[0].X),(int)(car_wheel[0].Y),Physics.GetInstance().Front_Slip);
			draw_wheel(1,graphics,(int)(car_wheel[1].X),(int)(car_wheel[1].Y),Physics.GetInstance().Front_Slip);
			draw_wheel(2,graphics,(int)(car_wheel[2].X),(int)(car_wheel[2].Y),Physics.GetInstance().Rear_Slip);
			draw_wheel(3,graphics,(int)(car_wheel[3].X),(int)(car_wheel[3].Y),Physics.GetInstance().Rear_Slip);
		}

		private void draw_wheel(int nr,System.Drawing.Graphics graphics,int x,int y,int crossed)
		{
			// Front wheels (nr 0 and 1) are turned by the steering angle on top of the heading.
			// Sizes are truncated to pixels, e.g. 0.3 x 10 = 3 wide and 0.7 x 10 = 7 long.
			draw_rect(graphics,_angle+(nr<2?_steerAngle:0),(int)(_wheelWidth * _scale),(int)(_wheelLength * _scale),x,y,System.Drawing.Pens.Black,crossed);
		}
		/// <summary>
		/// Draws a w-by-l outline centred on (x, y) and rotated by angle.
		/// </summary>
		private void draw_rect(System.Drawing.Graphics graphics,float angle,int w,int l,int x,int y,System.Drawing.Pen col,int crossed)
		{
			Vector2[] rectangle = new Vector2[4];
			Vector2[] temp = new Vector2[4];
			rectangle[0] = new Vector2();
			rectangle[1] = new Vector2();
			rectangle[2] = new Vector2();
			rectangle[3] = new Vector2();
			temp[0] = new Vector2();
			temp[1] = new Vector2();
			temp[2] = new Vector2();
			temp[3] = new Vector2();

			float sn = (float)Math.Sin(angle);
			float cs = (float)Math.Cos(angle);
			// w/2 and l/2 are integer divisions, so a 3-pixel width puts the corners at -1 and 1.
			rectangle[0].X = -w/2;	rectangle[0].Y =  l/2;
			rectangle[1].X =  w/2;	rectangle[1].Y =  l/2;
			rectangle[2].X =  w/2;	rectangle[2].Y = -l/2;
			rectangle[3].X = -w/2;	rectangle[3].Y = -l/2;
			for(int i = 0; i<=  3;i++)
			{
				temp[i].X = cs * rectangle[i].X - sn * rectangle[i].Y;
				temp[i].Y = sn * rectangle[i].X + cs * rectangle[i].Y;
				rectangle[i].X = temp[i].X;
				rectangle[i].Y = temp[i].Y;
			}
			for(int i = 0; i<=3;i++)
			{
				rectangle[i].X += x; 
				rectangle[i].Y += y;
			}
			graphics.DrawLine(col,rectangle[0].X,rectangle[0].Y,
				rectangle[1].X,rectangle[1].Y);
			
			graphics.DrawLine(col,rectangle[1].X,rectangle[1].Y,
				rectangle[2].X,rectangle[2].Y);
			
			graphics.DrawLine(col,rectangle[2].X,rectangle[2].Y,
				rectangle[3].X,rectangle[3].Y);
			
			graphics.DrawLine(col,rectangle[3].X,rectangle[3].Y,
				rectangle[0].X,rectangle[0].Y);
			
			// A nonzero crossed adds both diagonals, marking a slipping wheel.
			if(crossed != 0)
			{
				graphics.DrawLine(col,rectangle[0].X,rectangle[0].Y,
					rectangle[2].X,rectangle[2].Y);
				
				graphics.DrawLine(col,rectangle[1].X,rectangle[1].Y,
					rectangle[3].X,rectangle[3].Y);
			}
		}
	}
}

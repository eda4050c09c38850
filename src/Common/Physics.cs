using System;

namespace Racing.Common
{
	/// <summary>
	/// There is a single shared instance, and intermediate results live in fields that each
	/// DoPhysics call overwrites.
	/// </summary>
	public class Physics
	{
		#region PrivateData
		private double _rot_angle;
		private double _sideslip;
		private double _slipanglefront;
		private double _slipanglerear;
		private int _rear_slip;
		private int _front_slip;
		private double _torque;
		private double _angular_acceleration;
		private double _sn;
		private double _cs;
		private double _yawspeed;
		private double _weight;
		private float DRAG = 5;
		private float RESISTANCE = 30;
		private float CA_R = -5.2f;
		private float CA_F = -5;
		private float MAX_GRIP = 2;
		private Vector2 _velocity = new Vector2();
		private Vector2 _acceleration_WC = new Vector2();
		private Vector2 _force = new Vector2();
		private Vector2 _resistance = new Vector2();
		private Vector2 _acceleration = new Vector2();
		private Vector2 _ftraction = new Vector2();
		private Vector2 _flatf = new Vector2();
		private Vector2 _flatr = new Vector2();
		#endregion
		private Physics()
		{}

		public static Physics GetInstance()
		{
			return _instance;
		}

		public void DoPhysics(Car car, float delta_t)
		{
			_sn = Math.Sin(car.Angle);
			_cs = Math.Cos(car.Angle);
			_velocity.X = (float)(_sn*car.VelocityWC.X + _cs*car.VelocityWC.Y);
			_velocity.Y = (float)(_cs*car.VelocityWC.X - _sn*car.VelocityWC.Y);
			// Example: with a wheelbase of 2.0, yawspeed equals the angular velocity.
			_yawspeed	= (double)(car.Wheelbase*0.5f)*car.AngularVelocity;
			
			// With no forward speed, Atan2 would give ±π/2 for any lateral motion, so both angles
			// are forced to 0.
			if (_velocity.X == 0) 
				_rot_angle = 0;
			else
				_rot_angle = Math.Atan2(_yawspeed,_velocity.X);


			if (_velocity.X == 0) 
				_sideslip = 0;
			else
				_sideslip = Math.Atan2(_velocity.Y,_velocity.X);

			
			_slipanglefront = _sideslip + _rot_angle - car.SteerAngle;
			_slipanglerear  = _sideslip - _rot_angle;

			//weight per axle = half car mass times 1G (=9.8m/s^2)
			_weight = car.Mass*9.8*0.5;

			_flatf.X = 0;

			//lateral force on front wheels = (Ca * slip angle) capped to friction circle * load
			_flatf.Y = (float)(CA_F * _slipanglefront);	
			_flatf.Y = Math.Min(MAX_GRIP, _flatf.Y);
			_flatf.Y = Math.Max(-MAX_GRIP, _flatf.Y);
			_flatf.Y *= (float)_weight;
			if(_front_slip != 0) 
				_flatf.Y *= 0.5f;

			_flatr.X = 0;
			// lateral force on rear wheels
			_flatr.Y = (float)(CA_R * _slipanglerear);
			_flatr.Y = Math.Min(MAX_GRIP, _flatr.Y);
			_flatr.Y = Math.Max(-MAX_GRIP, _flatr.Y);
			_flatr.Y *= (float)_weight;
			if (_rear_slip != 0) 
				_flatr.Y *= 0.5f;

			// traction force on wheels
			_ftraction.X = 100.0f*(car.Throttle - car.Brake*Math.Sign(_velocity.X));
			_ftraction.Y = 0;
			if(_front_slip != 0) 
				_ftraction.X *= 0.5f;

			// resistance force = rolling resistance + air drag
			_resistance.X	= -(RESISTANCE*_velocity.X + DRAG*_velocity.X*Math.Abs(_velocity.X));
			_resistance.Y	= -(RESISTANCE*_velocity.Y + DRAG*_velocity.Y*Math.Abs(_velocity.Y));
			
			// sum forces
			_force.X		= (float)(_ftraction.X + Math.Sin(car.SteerAngle)*_flatf.X + _flatr.X + _resistance.X);
			_force.Y		= (float)(_ftraction.Y + Math.Cos(car.SteerAngle)*_flatf.Y + _flatr.Y + _resistance.Y);

			// torque on body from lateral forces
			_torque	= car.CGtoFront*_flatf.Y - car.CGtoRear*_flatr.Y;


			//和加速度
			_acceleration.X = _force.X / car.Mass;
			_acceleration.Y = _force.Y / car.Mass;
			//角加速度
			_angular_acceleration = _torque / car.Inertia;
			
			_acceleration_WC.X = (float)(_cs*_acceleration.Y + _sn*_acceleration.X);
			_acceleration_WC.Y = (float)(-_sn*_acceleration.Y + _cs*_acceleration.X);

			// Velocity in world coordinates x axis
			// Velocity in world coordinates y axis
			car.VelocityWC.X+= delta_t * _acceleration_WC.X;
			car.VelocityWC.Y+= delta_t * _acceleration_WC.Y;

			
			// Position in world coordinates x axis
			// Position in world coordinates y axis
			car.PositionWC.X+=delta_t * car.VelocityWC.X;
			car.PositionWC.Y+=delta_t * car.VelocityWC.Y;
			

			
			// Angular velocity = angular velocity + angular_acceleration*delta_time
			// angle = angle + angular_velocity*delta_time
			car.AngularVelocity += (float)(delta_t * _angular_acceleration);
			car.Angle += delta_t * car.AngularVelocity;
			
		}

		public int Front_Slip
		{
			get
			{
				return _front_slip;
			}
		}

		public int Rear_Slip
		{
			get
			{
				return _rear_slip;
			}
		}
		
		private static Physics _instance = new Physics();
	}
}

/*
 * Drives a kinematic car body once per physics frame: get_input rebuilds Velocity from the input
 * actions, braking and gravity, and MoveAndSlide then applies it. Holding drive_forward pushes the
 * car along its local X axis at a fixed speed. Releasing it brakes the horizontal motion to a
 * stop. Turning only happens while the car is moving.
 */
using Godot;

namespace Racing.Scripts
{
    public partial class CarControls : CharacterBody3D
    {
        /// <summary>
        /// Downward acceleration in units per second squared, added to Velocity scaled by the
        /// frame's delta.
        /// </summary>
        private Vector3 _gravity = Vector3.Down * 12;

        private int _speed = 10;
        /// <summary>
        /// Horizontal speed lost per second while coasting; at 60 frames per second this is about
        /// 0.133 per frame, so a car at 10 stops in roughly 1.25 seconds.
        /// </summary>
        private float _deceleration = 8.0f;
        



        public override void _PhysicsProcess(double delta)
        {

            get_input(delta);

            MoveAndSlide();

        }

        private void get_input(double delta)
        {

            Vector3 velocity = Velocity;

            if (Input.IsActionPressed("drive_forward"))
            {
                // Replaces the whole velocity, vertical part included, so gravity restarts from
                // zero on each frame the action is held.
                velocity = Transform.Basis.X * _speed;

            }
            else
            {
                Vector3 horizontalVelocity = new Vector3(velocity.X, 0, velocity.Z);
                float horizontalSpeed = horizontalVelocity.Length();

                // Speeds at or below 0.1 snap straight to zero so the car does not creep forever.
                if (horizontalSpeed > 0.1f)
                {
                    Vector3 brakingForce = horizontalVelocity.Normalized() * _deceleration * (float)delta;

                    // Stops exactly at zero when this frame's braking would overshoot and reverse
                    // the direction of travel.
                    if (brakingForce.Length() >= horizontalSpeed)
                    {
                        velocity.X = 0;
                        velocity.Z = 0;
                    }
                    else
                    {
                        velocity.X -= brakingForce.X;
                        velocity.Z -= brakingForce.Z;
                    }
                }
                else
                {
                    velocity.X = 0;
                    velocity.Z = 0;
                }
            }


            if (Input.IsActionPressed("turn_right"))
            {
                Vector3 horizontalVelocity = new Vector3(velocity.X, 0, velocity.Z);
                float horizontalSpeed = horizontalVelocity.Length();

                if (horizontalSpeed > 0.1f)
                {
                    // Turn rate grows with speed: at speed 10 the car turns 1 degree per physics
                    // frame. The left branch gives the same amount in the other direction.
                    RotateY(Mathf.DegToRad(-0.1f) * horizontalSpeed);
                }
            }
            if (Input.IsActionPressed("turn_left"))
            {
                Vector3 horizontalVelocity = new Vector3(velocity.X, 0, velocity.Z);
                float horizontalSpeed = horizontalVelocity.Length();

                if (horizontalSpeed > 0.1f)
                {
                    RotateY(Mathf.DegToRad(0.1f * horizontalSpeed));
                }
                
            }

            // Gravity is applied after steering, so turning only looks at horizontal speed.
            velocity += _gravity * (float)delta;
            Velocity = velocity;
        }
    }
}

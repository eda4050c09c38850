/*
 * Tests drive a Car through the shared Physics singleton in 0.01 s steps and check throttle,
 * braking, steering and drawing. Ticks repeats the physics-then-key loop, Speed gives the velocity
 * magnitude, and Drawn renders the car onto a white bitmap and returns the bounding box of its
 * dark pixels, which the drawing tests compare against expected centres and heights.
 */
using System;
using System.Drawing;
using Racing.Common;
using Xunit;

namespace Racing.Tests
{
	// 所有用例放在一个类里：Physics 是单例，xunit 不会并行执行同一个类中的用例
	public class CarTests
	{
		// 与 Form1.timer1_Tick 相同：先算物理，再执行按住的键
		private static void Ticks(Car car, int count, Action<Car> key)
		{
			// 100 ticks simulate one second.
			for(int i = 0; i < count; i++)
			{
				Physics.GetInstance().DoPhysics(car, 0.01f);
				key(car);
			}
		}

		private static float Speed(Car car)
		{
			// Magnitude of the world velocity; (3, 4) gives 5.
			return (float)Math.Sqrt(car.VelocityWC.X * car.VelocityWC.X + car.VelocityWC.Y * car.VelocityWC.Y);
		}

		// 画出的车所占的像素范围
		private static Rectangle Drawn(Car car, int w, int h)
		{
			using(Bitmap bitmap = new Bitmap(w, h))
			{
				using(Graphics graphics = Graphics.FromImage(bitmap))
				{
					graphics.Clear(Color.White);
					car.Show(graphics, w, h);
				}
				// Bounds start inverted so the first dark pixel sets all four; right stays -1 if
				// nothing dark was drawn.
				int left = w, top = h, right = -1, bottom = -1;
				for(int x = 0; x < w; x++)
					for(int y = 0; y < h; y++)
						if(bitmap.GetPixel(x, y).R < 128)
						{
							left = Math.Min(left, x); right = Math.Max(right, x);
							top = Math.Min(top, y); bottom = Math.Max(bottom, y);
						}
				Assert.True(right >= 0, "nothing drawn");
				// FromLTRB treats right and bottom as exclusive, hence +1, so a single dark pixel
				// gives a 1x1 box.
				return Rectangle.FromLTRB(left, top, right + 1, bottom + 1);
			}
		}

		[Fact]
		public void ShowDrawsTheCarAtTheCentreAndWrapsItBackInside()
		{
			Car car = new Car();
			Rectangle atStart = Drawn(car, 200, 200);
			// Centre must lie within 5 px of 100 on a 200x200 canvas.
			Assert.InRange(atStart.Left + atStart.Width / 2, 95, 105);
			Assert.InRange(atStart.Top + atStart.Height / 2, 95, 105);
			// Taller than wide means the car starts pointing vertically.
			Assert.True(atStart.Height > atStart.Width);

			// 15 m 向右、12 m 向下：超出 200x200 的边缘，应从另一侧回来
			car.PositionWC.X = 15;
			car.PositionWC.Y = -12;
			Rectangle wrapped = Drawn(car, 200, 200);
			Assert.InRange(wrapped.Left + wrapped.Width / 2, 45, 55);
			Assert.InRange(wrapped.Top + wrapped.Height / 2, 15, 25);
		}

		[Fact]
		public void UpMovesTheCarForward()
		{
			Car car = new Car();
			Ticks(car, 100, c => c.ThrottleUp());
			Assert.True(car.VelocityWC.Y > 1, "speed " + car.VelocityWC.Y);
			Assert.True(car.PositionWC.Y > 0.5f, "position " + car.PositionWC.Y);
			// Driving straight keeps X within 0.01 m of zero.
			Assert.InRange(car.PositionWC.X, -0.01f, 0.01f);
		}

		[Fact]
		public void DownLowersTheSpeedOfAMovingCar()
		{
			Car car = new Car();
			Ticks(car, 300, c => c.ThrottleUp());
			float before = Speed(car);
			Ticks(car, 300, c => c.ThrottleDown());
			// Speed must drop by more than 10%.
			Assert.True(Speed(car) < before * 0.9f, before + " -> " + Speed(car));
		}

		[Fact]
		public void BrakeStopsTheCarFarSoonerThanCoastingAndUpDrivesOnAfterwards()
		{
			Car braked = new Car();
			Car coasting = new Car();
			Ticks(braked, 300, c => c.ThrottleUp());
			Ticks(coasting, 300, c => c.ThrottleUp());
			// CarBrake is called once; the braked car then gets only idle ticks.
			braked.CarBrake();
			// 10 plus 490 ticks matches the braked car's 500, so both cars run equally long.
			Ticks(coasting, 10, c => c.ThrottleDown());
			Ticks(braked, 500, c => { });
			Ticks(coasting, 490, c => { });
			// 停下后在原地小幅抖动（不到 0.2 m/s），所以用 0.5 m/s 算停住
			Assert.True(Speed(braked) < 0.5f, "braked " + Speed(braked));
			Assert.True(Speed(coasting) > 1, "coasting " + Speed(coasting));

			// Throttle after a brake stop must move the car again.
			Ticks(braked, 100, c => c.ThrottleUp());
			Assert.True(Speed(braked) > 1, "after Up " + Speed(braked));
		}

		[Fact]
		public void LeftAndRightTurnTheHeadingOppositeWays()
		{
			Car left = new Car();
			Car right = new Car();
			Ticks(left, 200, c => c.ThrottleUp());
			Ticks(right, 200, c => c.ThrottleUp());
			Ticks(left, 50, c => c.TurnLeft());
			Ticks(right, 50, c => c.TurnRight());
			Assert.True(Math.Abs(left.Angle) > 0.05f, "left " + left.Angle);
			Assert.True(Math.Abs(right.Angle) > 0.05f, "right " + right.Angle);
			// The two headings must have opposite signs.
			Assert.Equal(-Math.Sign(left.Angle), Math.Sign(right.Angle));
		}

		[Fact]
		public void BiggerAndSmallerZoomButNeverBelowTheStartSize()
		{
			Car car = new Car();
			int start = Drawn(car, 400, 400).Height;
			car.Bigger();
			int bigger = Drawn(car, 400, 400).Height;
			// One Bigger must grow the height by more than half.
			Assert.True(bigger > start * 3 / 2, start + " -> " + bigger);
			car.Smaller();
			Assert.Equal(start, Drawn(car, 400, 400).Height);
			car.Smaller();
			// A second Smaller must not shrink below the starting height.
			Assert.Equal(start, Drawn(car, 400, 400).Height);
		}
	}
}

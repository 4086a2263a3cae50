// Stand-in for the car physics kit the game's cars are built with (Drivetrain, AxisCarController,
// Axles, Wheel, CarDynamics, SoundController, CarCameras): a straight-line model. Each physics step
// the engine's torque, less its friction, goes through the clutch and the gearing to the driven (rear)
// wheels; the rear tyres' grip, on the weight that acceleration moves onto them, limits the force on the
// car's Rigidbody, and torque beyond it spins the wheels.
using UnityEngine;

// Engine, clutch and gearbox; runs the model every physics step.
public class Drivetrain : MonoBehaviour
{
	const float RpmToRad = Mathf.PI / 30f;
	const float IdleRPM = 900f;
	const float TorquePeakRPM = 5500f;
	const float EngineInertia = 0.1f;     // kg m2, crank and flywheel
	const float EngineFriction = 120f;    // Nm lost to friction and pumping at TorquePeakRPM, growing with the revs
	const float WheelRadius = 0.4f;
	const float RearLoad = 0.55f;         // share of the weight on the rear axle standing still
	const float LoadTransfer = 0.45f;     // share of the weight moving to the rear per g of acceleration
	const float BrakeDecel = 1.2f;        // g the brakes can give

	public float[] gearRatios = new float[] { -3f, 0f, 3.6f, 2.6f, 2f, 1.7f, 1.3f, 1f }; // reverse, neutral, 1st..6th
	public float finalDriveRatio = 5.2f;
	public int gear = 1;
	public float rpm;
	public float maxPower = 350f;   // kW
	public float maxTorque = 350f;  // Nm
	public float maxRPM = 7500f;
	public float revLimiterTime = 0.1f;
	public float wheelTireVelo;
	public bool isNetworkedCar;

	float limiterTimer;
	float lastSpeed;

	public Wheel[] poweredWheels { get { return GetComponent<Axles>().rearAxle.wheels; } }

	// Torque at the crank for the engine turning at engineSpeed (rad/s).
	float EngineTorque(float engineSpeed, float throttle)
	{
		float turning = Mathf.Abs(engineSpeed) / RpmToRad;
		float x = (turning - TorquePeakRPM) / TorquePeakRPM;
		float full = Mathf.Min(maxTorque * Mathf.Max(0f, 1f - 0.4f * x * x), maxPower * 1000f / (Mathf.Max(turning, IdleRPM) * RpmToRad));
		return throttle * full - EngineFriction * turning / TorquePeakRPM * Mathf.Sign(engineSpeed);
	}

	// What a tyre can push with, per newton of load: street tyres (grip factor 2) about 0.9, full slicks (5) 2.7.
	static float Friction(Wheel wheel) { return Mathf.Max(0f, 0.6f * (wheel.forwardGripFactor - 0.5f)); }

	void FixedUpdate()
	{
		Rigidbody body = GetComponent<Rigidbody>();
		AxisCarController input = GetComponent<AxisCarController>();
		Axles axles = GetComponent<Axles>();
		if (isNetworkedCar || body == null || body.isKinematic || input == null || axles == null || !axles.enabled) return;

		float dt = Time.fixedDeltaTime;
		float m = body.mass;
		Vector3 forward = transform.forward;
		float v = Vector3.Dot(body.velocity, forward);
		Wheel[] front = axles.frontAxle.wheels;
		Wheel[] rear = axles.rearAxle.wheels;

		float throttle = input.fullThrottleOverride ? 1f : Mathf.Clamp01(input.throttleOverride);
		if (rpm >= maxRPM) limiterTimer = revLimiterTime;
		if (rpm >= maxRPM || limiterTimer > 0f) throttle = 0f;
		limiterTimer -= dt;

		// Acceleration moves weight onto the rear tyres.
		float rearLoad = Mathf.Clamp(RearLoad + LoadTransfer * (v - lastSpeed) / dt / 9.81f, 0f, 1f);
		lastSpeed = v;

		// Driven wheels, and the engine through the clutch when it is in.
		float w = 0f, wheelInertia = 0f, grip = 0f, frontGrip = 0f;
		foreach (Wheel wheel in rear)
		{
			w += wheel.angularVelocity / rear.Length;
			wheelInertia += wheel.rotationalInertia;
			grip += Friction(wheel) * rearLoad * m * 9.81f / rear.Length;
		}
		foreach (Wheel wheel in front) frontGrip += Friction(wheel) * (1f - rearLoad) * m * 9.81f / front.Length;

		float ratio = gear >= 0 && gear < gearRatios.Length ? gearRatios[gear] * finalDriveRatio : 0f;
		bool engaged = !input.clutchDisengaged && ratio != 0f;
		float inertia = wheelInertia, torque = 0f;
		if (engaged)
		{
			// The clutch locks engine and wheels together, sharing their momentum.
			inertia += EngineInertia * ratio * ratio;
			w = (EngineInertia * rpm * RpmToRad * ratio + wheelInertia * w) / inertia;
			torque = EngineTorque(w * ratio, throttle) * ratio;
		}
		else
		{
			// Free-revving: the limiter holds it at maxRPM.
			float revs = rpm + EngineTorque(rpm * RpmToRad, throttle) / EngineInertia * dt / RpmToRad;
			rpm = Mathf.Max(IdleRPM, Mathf.Min(revs, Mathf.Max(rpm, maxRPM)));
		}

		// Brakes on all four tyres, up to their grip; they never push the car backwards.
		float brake = 0f;
		if (input.brakeOverride) brake = -Mathf.Sign(v) * Mathf.Min(Mathf.Min(grip + frontGrip, BrakeDecel * m * 9.81f), m * Mathf.Abs(v) / dt);

		// Rear tyres: the force that would leave them rolling with the road this step, up to their grip;
		// torque beyond the grip spins them (or locks them), and the slip shows in slipVelo.
		float stick = (w * WheelRadius - v + torque * WheelRadius / inertia * dt - brake / m * dt) / (dt * (WheelRadius * WheelRadius / inertia + 1f / m));
		float force = Mathf.Clamp(stick, -grip, grip);
		w += (torque - force * WheelRadius) / inertia * dt;
		float vAfter = v + (force + brake) / m * dt;
		if (Mathf.Abs(stick) <= grip) w = vAfter / WheelRadius;
		if (engaged) rpm = Mathf.Abs(w * ratio) / RpmToRad;

		body.AddForce(forward * (force + brake));

		wheelTireVelo = w * WheelRadius;
		foreach (Wheel wheel in rear)
		{
			wheel.angularVelocity = w;
			wheel.slipVelo = w * WheelRadius - vAfter;
		}
		foreach (Wheel wheel in front)
		{
			wheel.angularVelocity = vAfter / WheelRadius;
			wheel.slipVelo = 0f;
		}
	}
}

// The driver's controls, as the game overrides them.
public class AxisCarController : MonoBehaviour
{
	public float throttleOverride;
	public bool fullThrottleOverride;
	public bool brakeOverride;
	public bool clutchDisengaged = true;
}

public class Axle
{
	public Wheel leftWheel;
	public Wheel rightWheel;
	public float forwardGripFactor = 1f;
	public float bumpRate;
	public float reboundRate;
	public float suspensionTravel;
	public float suspensionRate;

	public Axle(Wheel left, Wheel right)
	{
		leftWheel = left;
		rightWheel = right;
		forwardGripFactor = left.forwardGripFactor;
	}

	public Wheel[] wheels { get { return new Wheel[] { leftWheel, rightWheel }; } }
}

// The car's axles; allWheels are the wheels front left, front right, rear left, rear right.
public class Axles : MonoBehaviour
{
	public Wheel[] allWheels = new Wheel[0];

	Axle front;
	Axle rear;

	public Axle frontAxle { get { return front ?? (front = new Axle(allWheels[0], allWheels[1])); } }
	public Axle rearAxle { get { return rear ?? (rear = new Axle(allWheels[2], allWheels[3])); } }
}

public class Wheel : MonoBehaviour
{
	public GameObject model;
	public float forwardGripFactor = 1f;
	public float rotationalInertia = 1.5f;
	public float angularVelocity;   // rad/s
	public float slipVelo;          // m/s the tyre's surface runs ahead of the road

	void Update()
	{
		if (model != null) model.transform.Rotate(angularVelocity * Mathf.Rad2Deg * Time.deltaTime, 0f, 0f);
	}
}

// Air resistance on the body.
public class CarDynamics : MonoBehaviour
{
	const float DragArea = 0.6f;   // Cd x frontal area, m2

	void FixedUpdate()
	{
		Rigidbody body = GetComponent<Rigidbody>();
		if (body == null || body.isKinematic) return;
		float v = Vector3.Dot(body.velocity, transform.forward);
		body.AddForce(transform.forward * (-0.5f * 1.2f * DragArea * v * Mathf.Abs(v)));
	}
}

// Engine sound settings.
public class SoundController : MonoBehaviour
{
	public float engineThrottlePitchFactor = 1f;
	public float engineNoThrottlePitchFactor = 1f;
	public float engineNoThrottleVolume = 1f;
}

// The race camera: follows the car it is given, keeping its place relative to it.
public class CarCameras : MonoBehaviour
{
	public static bool DeployedChutes;

	Transform car;
	Vector3 offset;

	public void SetCar(Transform car)
	{
		this.car = car;
		offset = transform.position - car.position;
	}

	void LateUpdate()
	{
		if (car != null) transform.position = car.position + offset;
	}
}

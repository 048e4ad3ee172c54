using UnityEngine;

public class CFPS  {

	private float fps;
	private float showFpsValue;
	private float updateUseTime;
	private int frames;
	private int accuFrames;
	private bool openFPS = true;
	private float UpdataFpsInterv = 1.0f;

	public CFPS() {
	}
	private void Start () {
	}
	
	public void Update () {
        CalFPS();
	}

	private void CalFPS() {
		// When off, all counters and values stay frozen.
		if (openFPS) {
			// fps统计
			updateUseTime += UnityEngine.Time.deltaTime;
			frames += 1;
			accuFrames += 1;
			if (updateUseTime > UpdataFpsInterv) {
				// Frames counted in the window are divided by the window's real length, e.g. 30
				// frames in 0.5 s give 60.
				fps = frames / updateUseTime;
				// Time past the interval is dropped, so each window starts from zero.
				updateUseTime = 0;
				frames = 0;
				showFps = fps > 60 ? 60 : fps; // 为了显示方便，对值钳制在60以内
			}
		}
	}

	public bool OpenFps {
		get { return openFPS; }
		set { openFPS = value;}
	}

	public float Fps {
		get { return fps; }
		set {fps = value;}
	}

	/// <summary>
	/// The clamped value is kept in showFpsValue.
	/// </summary>
	public float showFps {
		get { return showFpsValue; }
		set {showFpsValue = value;}
	}

	public float updataInterval {
		get { return UpdataFpsInterv; }
		set {UpdataFpsInterv = value;}
	}
	public int AccumulateFrames {
		get { return accuFrames; }
		set {accuFrames = value;}
	}

}

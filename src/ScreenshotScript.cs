/*
 * Captures screenshots and frame sequences from keyboard input polled each frame. Pressing x
 * starts a coroutine that sets make_screenshot, hides the GUITexture on the object named
 * Fadenkreuz, waits half a second, writes the first unused save/screenNNNN.png, waits again and
 * then restores both. Holding left ctrl and pressing v toggles video_rec; while it is on, each
 * Update may write numbered frames under video/.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class ScreenshotScript : MonoBehaviour
{
	private int screen_nr;

	private bool video_rec;

	private int video_frame;

	private float video_timer;

	public bool make_screenshot;

	private int screenshot_timer;

	public ScreenshotScript()
	{
		screen_nr = 1;
		video_rec = false;
		video_frame = 1;
		video_timer = 0f;
		make_screenshot = false;
		screenshot_timer = 0;
	}

	public void Update()
	{
		if (Input.GetKeyDown("x"))
		{
			StartCoroutine_Auto(Init_Screenshot());
		}
		if (Input.GetKey("left ctrl") && Input.GetKeyDown("v"))
		{
			if (video_rec)
			{
				video_rec = false;
			}
			else
			{
				video_rec = true;
			}
		}
		if (video_rec)
		{
			video_recording();
		}
	}

	public IEnumerator Init_Screenshot()
	{
		return new InitScreenshotGenerator(this).GetEnumerator();
	}

	/// <summary>
	/// Probes save/screen0001.png, screen0002.png and so on by opening each for reading; the first
	/// name whose open throws is used, so with 0001 and 0002 present the shot goes to
	/// screen0003.png.
	/// </summary>
	public void Make_Screenshot()
	{
		int nr = 1;
		bool frei = false;
		string nummer = null, path = null;
		while (!frei)
		{
			nummer = nr.ToString("d4");
			path = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("save/", "screen"), nummer), ".png");
			try
			{
				if (!frei)
				{
					new StreamReader(path).Close();
					nr = nr + 1;
				}
			}
			catch (Exception)
			{
				frei = true;
			}
		}
		Debug.Log(RuntimeServices.op_Addition("Make Screenshot() ", path));
		Application.CaptureScreenshot(path);
	}

	public void video_recording()
	{
		// Captures at most one frame per Update, then waits about 0.0667 seconds, roughly 15
		// frames per second; video_frame is incremented first, so the first file is video0002.png.
		if (Time.time > video_timer)
		{
			video_frame = video_frame + 1;
			string path = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("video/", "video"), video_frame.ToString("d4")), ".png");
			Application.CaptureScreenshot(path);
			video_timer = Time.time + 0.0667f;
			Debug.Log(RuntimeServices.op_Addition("video_rec ", path));
		}
	}

	public void Main()
	{
	}

	[System.Serializable]
	internal sealed class InitScreenshotGenerator : GenericGenerator<WaitForSeconds>
	{
		internal ScreenshotScript owner;

		public InitScreenshotGenerator(ScreenshotScript self_)
		{
			owner = self_;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new InitScreenshotEnumerator(owner);
		}

		[System.Serializable]
		internal sealed class InitScreenshotEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
		{
			internal ScreenshotScript owner;

			public InitScreenshotEnumerator(ScreenshotScript self_)
			{
				owner = self_;
			}

			/// <summary>
			/// The first call falls to default; Yield records the next state and the wait to hand
			/// back, so later calls run case 2 and then case 3, whose result stays false and ends
			/// the coroutine.
			/// </summary>
			public override bool MoveNext()
			{
				bool result = false;
				switch (_state)
				{
				default:
					owner.make_screenshot = true;
					RuntimeServices.SetProperty(GameObject.Find("Fadenkreuz").GetComponent(typeof(GUITexture)), "enabled", false);
					result = Yield(2, new WaitForSeconds(0.5f));
					break;
				case 1:
					break;
				case 2:
					owner.Make_Screenshot();
					result = Yield(3, new WaitForSeconds(0.5f));
					break;
				case 3:
					owner.make_screenshot = false;
					RuntimeServices.SetProperty(GameObject.Find("Fadenkreuz").GetComponent(typeof(GUITexture)), "enabled", true);
					Yield(1, null);
					break;
				}
				return result;
			}
		}
	}
}

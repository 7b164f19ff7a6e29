using UnityEngine;

/// <summary>
/// Plays the handheld's sounds. Each sound replaces the one before it on audioSource, and only
/// plays while SaveManager.audioEnabled is 1; the high speed sound loops on its own source until
/// StopHighSpeed.
/// </summary>
public class AudioManager : Singleton<AudioManager> {
	public AudioSource audioSource;
	public AudioSource highSpeedSource;

	public AudioClip clickButton, gameStart, gameWin, gameOver, move, rotate, land, lineClear, warning, gridUp;
	public AudioClip expolosionPlayer, expolosionEnemy, bulletEnemy, highSpeed;

	protected AudioManager () {
	}

	void Play (AudioClip clip) {
		if (SaveManager.audioEnabled == 1) {
			audioSource.clip = clip;
			audioSource.Play ();
		}
	}

	public void ClickButton () {
		Play (clickButton);
	}

	public void GameStart () {
		Play (gameStart);
	}

	public void GameWin () {
		Play (gameWin);
	}

	public void GameOver () {
		Play (gameOver);
	}

	public void PlayMove () {
		Play (move);
	}

	public void PlayRotate () {
		Play (rotate);
	}

	public void PlayLand () {
		Play (land);
	}

	public void PlayLineClear () {
		Play (lineClear);
	}

	public void PlayWarning () {
		Play (warning);
	}

	public void PlayGridUp () {
		Play (gridUp);
	}

	public void PlayExpolosionPLayer () {
		Play (expolosionPlayer);
	}

	public void PlayExpolosionEnemy () {
		Play (expolosionEnemy);
	}

	public void PlayBulletEnemy () {
		Play (bulletEnemy);
	}

	public void PlayHighSpeed () {
		if (SaveManager.audioEnabled == 1) {
			highSpeedSource.clip = highSpeed;
			highSpeedSource.loop = true;
			highSpeedSource.Play ();
		}
	}

	public void StopHighSpeed () {
		highSpeedSource.Stop ();
	}

	/// <summary>
	/// Flips sound between on (1) and off (0) and saves it at once. Turning it off stops what is
	/// playing, the high speed loop included.
	/// </summary>
	public void ChangeAudioState () {
		if (SaveManager.audioEnabled == 1) {
			SaveManager.audioEnabled = 0;
			audioSource.Stop ();
			highSpeedSource.Stop ();
		} else {
			SaveManager.audioEnabled = 1;
		}
		SaveManager.SaveFile ();
	}
}

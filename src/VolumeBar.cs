using UnityEngine;
using UnityEngine.Audio;

public class VolumeBar : MonoBehaviour {
    public enum MixerGroup { Master, FX, Music };

    public MixerGroup Groupe;
    public Collider2D BarCol;
    public Transform Dot;
    public float volume;
    public int Step = 5;

    /// <summary>
    /// Maps steps 0..Step to -20..+10 dB; with Step 5, step 2 gives -8.
    /// </summary>
    float Volume { get { return volume; } set { volume = value; ChangeVolume((volume / Step) * 30 - 20); PlaceDot(); } }

    void Awake() {

        // Runs the setter so the mixer matches the serialized value at start.
        Volume = volume;

        PlaceDot();
    }

    // Update is called once per frame
    void Update() {
        if (Input.GetMouseButton(0)) {
            if (CheckPos(Input.mousePosition)) {
                // The bar spans local x -4..4; the cursor is mapped to a whole step, truncated
                // toward zero. Held on the step it was pressed on, the level and the buzzer are left alone.
                float NewVolume = (int)((((transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition))).x) + 4) / 8 * Step);
                if (NewVolume != volume || Input.GetMouseButtonDown(0)) Volume = NewVolume;

            }
        }
    }
    bool CheckPos(Vector2 pos) {
        Vector3 tmp = Camera.main.ScreenToWorldPoint(pos);
        // A zero-length ray only hits colliders under the point; the volume changes only when the
        // top hit is this bar.
        return (Physics2D.Raycast(tmp, Vector2.zero).collider == BarCol) ? true : false;
    }
    void PlaceDot() {
        Dot.localPosition = new Vector3(((volume * 8) / Step) - 4, 0, -1);
    }
    void ChangeVolume(float vol) {
        switch (Groupe) {
            case MixerGroup.Master:
                MusicControl.Control.MixerMaster.audioMixer.SetFloat("MasterVol", vol
                    );
                break;
            case MixerGroup.FX:
                MusicControl.Control.MixerFX.audioMixer.SetFloat("FXVol", vol
                    );
                GameControl.Control.GoalSC.GoalSounds.Stop();
                // The buzzer plays at the new FX level so the player hears it straight away.
                GameControl.Control.GoalSC.GoalSounds.PlayOneShot(MusicControl.Control.Buzzer);
                break;

            case MixerGroup.Music:
                MusicControl.Control.MixerMusic.audioMixer.SetFloat("MusicVol", vol
                    );
                break;
        }
    }
}

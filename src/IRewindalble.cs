/*
 * Contract for recording state and replaying or erasing frames of type T.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public interface IRewindalble<T>
{
    void Record();
    void ClearRecord();
	void PlayRecorded(T FrameToPlay);
	void EraseRecorded(T FrameToErase);
}

/*
 * Builds a row of step views from a prefab, one per goal unit, then lights the first steps to
 * match progress, either at once or animated. DefineGoal must run first, since SetProgress and
 * AnimateProgress index the array it creates. Progress must lie between 0 and goal, because a
 * larger or negative value indexes past the array and throws.
 */
using UnityEngine;

public class ProgressViewHandler : MonoBehaviour
{
    [SerializeField]
    private ProgressStepViewHandler progressStepViewHandlerPrefab;

    private ProgressStepViewHandler[] progressStepViewHandler;

    private int goal;
    private int currentProgress;

    public ProgressViewHandler() { }

    public void DefineGoal(int goal)
    {
        this.goal = goal;
        progressStepViewHandler = new ProgressStepViewHandler[this.goal];

        for (int i = 0; i < this.goal; i++)
        {
            ProgressStepViewHandler instance = Instantiate(progressStepViewHandlerPrefab);
            progressStepViewHandler[i] = instance;
            // false keeps the prefab's local position, rotation and scale under this transform
            // instead of its world values.
            instance.transform.SetParent(this.transform, false);
        }
    }

    public void SetProgress(int currentProgress)
    {
        this.currentProgress = currentProgress;
        for (int i = 0; i < currentProgress; i++)
        {
            progressStepViewHandler[i].SetEnable(true);
        }

        for (int i = currentProgress; i < progressStepViewHandler.Length; i++)
        {
            progressStepViewHandler[i].SetEnable(false);
        }
    }

    public void AnimateProgress(int currentProgress, DG.Tweening.TweenCallback onAllQuestsComplete)
    {
        this.currentProgress = currentProgress;
        bool allCompleteCalled = false;
        for (int i = 0; i < currentProgress; i++)
        {
            // The callback reads the field this.currentProgress when the animation ends, not the
            // argument. A later SetProgress or AnimateProgress call therefore changes whether
            // onAllQuestsComplete runs.
            progressStepViewHandler[i].AnimateEnable(true, () =>
            {
                if (this.currentProgress == goal && !allCompleteCalled)
                {
                    allCompleteCalled = true;
                    onAllQuestsComplete();
                }
            });
        }

        for (int i = currentProgress; i < progressStepViewHandler.Length; i++)
        {
            progressStepViewHandler[i].AnimateEnable(false, null);
        }
    }
}

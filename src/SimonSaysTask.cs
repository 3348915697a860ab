/*
 * Runs a memory-sequence puzzle. A random order of step indices is generated, with one entry per
 * progress indicator. It is replayed one more entry per level by lighting step objects on timers
 * in OpenedRoutine. Player presses arrive through SendInput, which compares each id against the
 * order at the current index. A wrong press fails the task and generates a fresh order, and
 * finishing the last level completes and closes the task. _showingOrder blocks input during
 * playback, and _currentIndex is shared between playback and player input.
 */
using System.Collections.Generic;
using UnityEngine;
using DaBois.Utilities;

public class SimonSaysTask : BaseTask
{
    [Space]
    [Header("Simon Says Settings")]
    [SerializeField] private IndicatorGroup[] _progressIndicators;
    [SerializeField] private GameObject[] _steps;
    [SerializeField] private GameObject[] _playerButtons;
    [SerializeField] private GameObject _pressFeedback;

    [Space]
    [Header("Animations")]
    [SerializeField] private Timer _delayOrderShow = new Timer(0.5f);
    [SerializeField] private Timer _delayOrderHide = new Timer(0.5f);

    [Space]
    [Header("Audio")]
    [SerializeField] private AudioSource _correctAudio;
    [SerializeField] private AudioSource _wrongAudio;

    [SerializeField] private AdvanceRange _buttonsPitch = new AdvanceRange(0.9f, 1.1f);

    /// <summary>
    /// Holds one step index per progress indicator, so its length is the number of levels.
    /// </summary>
    private List<int> _order = new List<int>();
    /// <summary>
    /// Zero-based: at level n the player must repeat the first n+1 entries of _order.
    /// </summary>
    private int _currentLevel;
    private int _currentIndex;
    private bool _orderGenerated;
    private bool _showingOrder;

    protected override void InternalOpen()
    {
        if (!_orderGenerated)
        {
            GenerateOrder();
        }
        else
        {
            ShowOrder();
        }
    }

    public override void Fail()
    {
        base.Fail();
        _wrongAudio?.Play();
        // A fresh sequence replaces the failed one, restarting from level zero and replaying it.
        GenerateOrder();
    }

    public void SendInput(int id)
    {
        // Presses are ignored while the sequence plays and once the task is no longer Idle.
        if (_showingOrder || _completionStatus != completionStatus.Idle)
            return;

        if (id == _order[_currentIndex])
        {
            _progressIndicators[_currentIndex].PlayerIndicator.SetActive(true);
            _pressFeedback.transform.position = _playerButtons[id].transform.position;
            _pressFeedback.SetActive(true);

            if (_correctAudio)
            {
                // Pitch rises with button id: with 4 buttons and range 0.9–1.1, id 1 gives t = 2/4
                // = 0.5 and a pitch of 1.0.
                _correctAudio.pitch = Mathf.Lerp(_buttonsPitch.MinRange, _buttonsPitch.MaxRange, (float)(id + 1) / _playerButtons.Length);
                _correctAudio.Play();
            }

            _currentIndex++;

            // True once every entry of this level has matched; at level 2, indices 0, 1 and 2 must
            // match, so it fires when _currentIndex reaches 3.
            if (_currentIndex > _currentLevel)
            {
                for (int i = 0; i < _progressIndicators.Length; i++)
                {
                    _progressIndicators[i].PlayerIndicator.SetActive(false);
                }
                // The Simon indicator for the finished level stays lit as a record of progress.
                _progressIndicators[_currentLevel].SimonIndicator.SetActive(true);

                _currentLevel++;
                // When every level is done the task completes and closes; otherwise the longer
                // sequence is replayed.
                if (_currentLevel >= _progressIndicators.Length)
                {
                    Complete();
                    CommandOpen(false, true);
                }
                else
                {
                    ShowOrder();
                }
            }
        }
        else
        {
            Fail();
        }
    }

    /// <summary>
    /// Prepares playback: the index goes back to 0, both timers are reset and all steps and player
    /// indicators are hidden, after which OpenedRoutine walks through the order over successive
    /// calls.
    /// </summary>
    private void ShowOrder()
    {
        _showingOrder = true;
        _currentIndex = 0;
        _delayOrderShow.Reset();
        _delayOrderHide.Reset();

        for (int i = 0; i < _steps.Length; i++)
        {
            _steps[i].SetActive(false);
        }

        for (int i = 0; i < _progressIndicators.Length; i++)
        {
            _progressIndicators[i].PlayerIndicator.SetActive(false);
        }
    }

    private void GenerateOrder()
    {
        _currentLevel = 0;

        _order.Clear();
        for (int i = 0; i < _progressIndicators.Length; i++)
        {
            // Entries may repeat, since each is drawn independently; the int overload of
            // Random.Range excludes the upper bound, giving 0 to _steps.Length - 1.
            int randomStep = Random.Range(0, _steps.Length);
            _order.Add(randomStep);

            _progressIndicators[i].PlayerIndicator.SetActive(false);
            _progressIndicators[i].SimonIndicator.SetActive(false);
        }

        ShowOrder();
    }

    /// <summary>
    /// Playback alternates two timers. When the show timer's Tick returns true, the current step
    /// lights and the hide timer restarts. Otherwise the hide timer's expiry turns that step off
    /// and either restarts the show timer for the next entry or ends playback.
    /// </summary>
    protected override void OpenedRoutine()
    {
        if (_showingOrder)
        {
            if (_delayOrderShow.Running)
            {
                if (_delayOrderShow.Tick())
                {
                    _steps[_order[_currentIndex]].SetActive(true);
                    _delayOrderHide.Reset();

                    if (_correctAudio)
                    {
                        _correctAudio.pitch = Mathf.Lerp(_buttonsPitch.MinRange, _buttonsPitch.MaxRange, (float)(_order[_currentIndex] + 1) / _playerButtons.Length);
                        _correctAudio.Play();
                    }
                }
            }
            else
            {
                if (_delayOrderHide.Tick())
                {
                    _steps[_order[_currentIndex]].SetActive(false);

                    _currentIndex++;
                    // Playback covers entries 0 through _currentLevel; after the last one the
                    // index is reset so player input starts at the first entry.
                    if (_currentIndex > _currentLevel)
                    {
                        _currentIndex = 0;
                        _showingOrder = false;
                    }
                    else
                    {
                        _delayOrderShow.Reset();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Pairs the indicator lit when a level is finished with the one lit for a correct press at
    /// that position.
    /// </summary>
    [System.Serializable]
    public class IndicatorGroup
    {
        [SerializeField] private GameObject _simonIndicator;
        [SerializeField] private GameObject _playerIndicator;
        public GameObject SimonIndicator { get { return _simonIndicator; } }
        public GameObject PlayerIndicator { get { return _playerIndicator; } }
    }
}

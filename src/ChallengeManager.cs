/*
 * Drives the order of challenges: it holds the current group, that group's sequence of challenge
 * ids, the index into it, and an order id that grows with each switch, and it owns the single
 * current ChallengeBase. Init restores saved state and then applies any server state that arrived
 * earlier; SwitchNextChallenge moves the index on and changes group when the sequence runs out.
 * Challenge messages only mark the state as changed, and Update saves it and schedules an upload,
 * but only while no game is running or the skin UI is open. Server state replaces local state when
 * its order id is higher, and local state is uploaded when the server's is lower.
 */
using System;
using System.Collections;
using Scripts.Core.Message;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The challenge manager.
/// </summary>
public class ChallengeManager
{
    /// <summary>
    /// Minimum seconds between saves, measured with Time.realtimeSinceStartup.
    /// </summary>
    private const float saveChallengeInterval = 0.1f;
    /// <summary>
    /// Minimum seconds between uploads; because lastUploadChallengeTime starts at 0, the first
    /// upload can happen only after ten seconds of real time.
    /// </summary>
    private const float uploadChallengeInterval = 10f;

    private int currentGroupId;
    private int[] currentChallengeSequence;
    private int currentChallengeIndex;
    /// <summary>
    /// Compared with the server's order id to tell which state is newer.
    /// </summary>
    private int currentChallengeOrderId;

    private ChallengeBase currentChallenge = null;

    private bool hasAnyChallengeChange;
    private float lastSaveChallengeTime;

    private bool needUploadChallenge = false;
    private float lastUploadChallengeTime;

    /// <summary>
    /// Server state that arrived while no current challenge existed, held until Init can apply it.
    /// </summary>
    private Hashtable cachedServerChallengeSystemStateHashTable;

    /// <summary>
    /// Init this instance.
    /// </summary>
    public void Init()
    {
        MessageHandler.Instance.addListener(Messages.CHALLENGE_START, OnChallengeStart);
        MessageHandler.Instance.addListener(Messages.CHALLENGE_UPDATE, OnChallengeUpdate);
        MessageHandler.Instance.addListener(Messages.CHALLENGE_COMPLETE, OnChallengeComplete);
        MessageHandler.Instance.addListener(Messages.CHALLENGE_REWARD, OnChallengeReward);
        try
        {
            // Local state must load first, so the current challenge and its order id exist before
            // server state is compared with them.
            LoadChallengeSystemStateInfo();
            if (cachedServerChallengeSystemStateHashTable != null)
            {
                HandleChallengeSystemStateInfoFromServer(cachedServerChallengeSystemStateHashTable);
                cachedServerChallengeSystemStateHashTable = null;
            }
        }
        catch (Exception e)
        {
            // On failure the error is logged and the listeners stay registered.
            Debug.LogError("挑战系统初始化出错");
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Release this instance.
    /// </summary>
    public void Release()
    {
        MessageHandler.Instance.removeListener(Messages.CHALLENGE_START, OnChallengeStart);
        MessageHandler.Instance.removeListener(Messages.CHALLENGE_UPDATE, OnChallengeUpdate);
        MessageHandler.Instance.removeListener(Messages.CHALLENGE_COMPLETE, OnChallengeComplete);
        MessageHandler.Instance.removeListener(Messages.CHALLENGE_REWARD, OnChallengeReward);
        // Releasing does not save; unsaved changes are lost unless Update or
        // SaveChallengeSystemStateInfo ran first.
        if (currentChallenge != null)
        {
            currentChallenge.Release();
            currentChallenge = null;
        }
    }

    public ChallengeBase GetCurrentChallenge()
    {
        return currentChallenge;
    }

    /// <summary>
    /// Update the specified this instance.
    /// </summary>
    /// <param name="deltaTime"></param>
    public void Update(float deltaTime)
    {
        if (currentChallenge != null)
        {
            currentChallenge.Update(deltaTime);
        }

        // Saving and uploading wait until no game is running or the skin UI is open, so state is
        // never written mid-game.
        if (!GameManager.isGameStart || GameManager.GetInstance().isSkinUIStarted)
        {
            // 当有变化时立即存储
            if (hasAnyChallengeChange && Time.realtimeSinceStartup - lastSaveChallengeTime >= saveChallengeInterval)
            {
                hasAnyChallengeChange = false;
                lastSaveChallengeTime = Time.realtimeSinceStartup;
                SaveChallengeSystemStateInfo();
                // Each save arms an upload, which then waits for the upload interval. Example: a
                // save at 15s with the last upload at 8s uploads at 18s or later.
                needUploadChallenge = true;
            }
        }

        if (!GameManager.isGameStart || GameManager.GetInstance().isSkinUIStarted)
        {
            // 当有变化间隔一定时间后上传挑战系统状态
            if (needUploadChallenge && Time.realtimeSinceStartup - lastUploadChallengeTime >= uploadChallengeInterval)
            {
                needUploadChallenge = false;
                lastUploadChallengeTime = Time.realtimeSinceStartup;
                // Uploads the saved string, not the in-memory state, so it must follow the save.
                UploadChallengeSystemStateInfo();
            }
        }
    }

    /// <summary>
    /// 当前挑战是否已经完成
    /// </summary>
    /// <returns></returns>
    public bool IsCurrentChallengeCompleted()
    {
        if (currentChallenge != null)
        {
            return currentChallenge.challengeState == ChallengeState.Completed;
        }

        return false;
    }

    /// <summary>
    /// 当前挑战是否已经被领取奖励
    /// </summary>
    /// <returns></returns>
    public bool IsCurrentChallengeRewarded()
    {
        if (currentChallenge != null)
        {
            return currentChallenge.challengeState == ChallengeState.Rewarded;
        }

        return false;
    }

    /// <summary>
    /// 领取当前挑战的奖励
    /// </summary>
    public void PickUpReward()
    {
        // Rewards are taken only from Completed; calls in any other state do nothing.
        if (currentChallenge != null && currentChallenge.challengeState == ChallengeState.Completed)
        {
            currentChallenge.PickUpReward();
        }
    }

    /// <summary>
    /// 切换下一挑战
    /// </summary>
    public void SwitchNextChallenge()
    {
        // Both counters advance, but only the index wraps. Example: sequence [4, 7] at index 1
        // becomes index 2, past its length 2, so the next group's sequence is built and the index
        // restarts at 0 while the order id keeps counting.
        currentChallengeIndex++;
        currentChallengeOrderId++;
        if (currentChallengeIndex >= currentChallengeSequence.Length)
        {
            currentGroupId = ChallengeHelper.GetNextGroupId(currentGroupId);
            currentChallengeSequence = ChallengeHelper.GenerateChallengeSequence(currentGroupId);
            currentChallengeIndex = 0;
        }
        int challengeId = currentChallengeSequence[currentChallengeIndex];
        // Passing null persistent info creates the challenge with fresh progress; a null result
        // leaves no current challenge, yet the change is still marked for saving.
        currentChallenge = ChallengeFactory.CreateChallenge(currentChallengeOrderId, challengeId, null);
        if (currentChallenge != null)
        {
            currentChallenge.Start();
        }
        hasAnyChallengeChange = true;
        MessageHandler.Instance.notify(Messages.CHALLENGE_SWITCH);
    }

    /// <summary>
    /// 存储挑战系统状态信息
    /// </summary>
	public void SaveChallengeSystemStateInfo()
    {
        // Without a current challenge (released, or its config missing) the last saved state is kept.
        if (currentChallenge == null)
        {
            return;
        }
        // Gathers the manager's counters and the current challenge's progress, state and custom
        // info into one object for serialization.
        ChallengeSystemPersistentInfo challengeSystemPersistentInfo = CollectChallengeSystemStateInfo();
        string challengeSystemStateInfoString = ChallengeHelper.SerializeChallengeSystemPersistentInfo(challengeSystemPersistentInfo);
        ChallengeHelper.SaveChallengeSystemStateInfoString(challengeSystemStateInfoString);
    }

    /// <summary>
    /// 加载挑战系统状态信息
    /// </summary>
	private void LoadChallengeSystemStateInfo()
    {
        string challengeSystemStateInfoString = ChallengeHelper.LoadChallengeSystemStateInfoString();
        ChallengeSystemPersistentInfo challengeSystemPersistentInfo = ChallengeHelper.DeserializeChallengeSystemPersistentInfo(challengeSystemStateInfoString);
        ApplyChallengeSystemStateInfo(challengeSystemPersistentInfo);
    }

    /// <summary>
    /// 收集挑战系统状态信息
    /// </summary>
	private ChallengeSystemPersistentInfo CollectChallengeSystemStateInfo()
    {
        // The sequence array is assigned by reference, not copied.
        return new ChallengeSystemPersistentInfo {
            currentGroupId = currentGroupId,
            currentChallengeSequence = currentChallengeSequence,
            currentChallengeIndex = currentChallengeIndex,
            currentChallengeOrderId = currentChallengeOrderId,
            currentChallengePersistentInfo = currentChallenge == null
                                             ? null
                                             : new ChallengePersistentInfo {
                                                 progress = currentChallenge.progress,
                                                 challengeState = currentChallenge.challengeState,
                                                 customInfo = currentChallenge.GetPersistentCustomInfo()
                                             }
        };
    }

    /// <summary>
    /// 应用挑战系统状态信息
    /// </summary>
    /// <param Name="challengeSystemPersistentInfo"></param>
	private void ApplyChallengeSystemStateInfo(ChallengeSystemPersistentInfo challengeSystemPersistentInfo)
    {
        this.currentGroupId = challengeSystemPersistentInfo.currentGroupId;
        this.currentChallengeSequence = challengeSystemPersistentInfo.currentChallengeSequence;
        this.currentChallengeIndex = challengeSystemPersistentInfo.currentChallengeIndex;
        this.currentChallengeOrderId = challengeSystemPersistentInfo.currentChallengeOrderId;
        // The restored index must lie within the restored sequence, or the array lookup throws.
        this.currentChallenge = ChallengeFactory.CreateChallenge(currentChallengeOrderId, currentChallengeSequence[currentChallengeIndex], challengeSystemPersistentInfo.currentChallengePersistentInfo);
        if (currentChallenge != null)
        {
            // Init or Processing resume listening; a Completed challenge has its reward picked up
            // at once on load; a Rewarded one is replaced by the next challenge.
            if (currentChallenge.challengeState == ChallengeState.Init || currentChallenge.challengeState == ChallengeState.Processing)
            {
                currentChallenge.Start();
            }
            else if (currentChallenge.challengeState == ChallengeState.Completed)
            {
                currentChallenge.PickUpReward();
            }
            else if (currentChallenge.challengeState == ChallengeState.Rewarded)
            {
                SwitchNextChallenge();
            }
        }
    }

    public void UploadChallengeSystemStateInfo()
    {
        // Uploads the last saved string; an empty or missing one means there is nothing to send.
        string challengeSystemStateInfoString = ChallengeHelper.LoadChallengeSystemStateInfoString();
        if (!string.IsNullOrEmpty(challengeSystemStateInfoString))
        {
            Network.Instance.UploadAchieveInfo(challengeSystemStateInfoString, null);
        }
    }

    public void HandleChallengeSystemStateInfoFromServer(Hashtable serverChallengeSystemStateHashTable)
    {
        // With no current challenge there is no order id to compare, so the table is kept for Init
        // to handle.
        if (currentChallenge == null)
        {
            cachedServerChallengeSystemStateHashTable = serverChallengeSystemStateHashTable;
            return;
        }
        ChallengeSystemPersistentInfo serverChallengeSystemPersistentInfo = ChallengeHelper.UnpackChallengeSystemPersistentInfo(serverChallengeSystemStateHashTable);
        // Equal order ids mean both sides agree and nothing happens.
        if (serverChallengeSystemPersistentInfo.currentChallengeOrderId > currentChallenge.orderId)
        {
            if (currentChallenge != null)
            {
                // The old challenge is released so its listeners are removed before a new one is
                // created.
                currentChallenge.Release();
            }
            ApplyChallengeSystemStateInfo(serverChallengeSystemPersistentInfo);
        }
        else if (serverChallengeSystemPersistentInfo.currentChallengeOrderId < currentChallenge.orderId)
        {
            UploadChallengeSystemStateInfo();
        }
    }

    public void HandleChallengeConfigFromServer(Hashtable config)
    {
        ChallengeHelper.SyncServerChallengeConfig(config);
        // The sync is expected to set the config helper's anyChange flag; only then is the current
        // challenge rebuilt.
        if (ChallengeConfigHelper.anyChange)
        {
            ReloadCurrentChallenge();
        }
    }

    private void ReloadCurrentChallenge()
    {
        int challengeId = currentChallengeSequence[currentChallengeIndex];
        if (currentChallenge != null)
        {
            ChallengeConfigProto newChallengeConfig = ChallengeConfigHelper.GetConfigById(challengeId);
            // The current challenge and its progress are kept when its id still matches and its
            // config row is not flagged; otherwise it is recreated with fresh progress.
            if (currentChallenge.challengeConfig.challengeId == challengeId && !newChallengeConfig.anyChange)
            {
                return;
            }
            currentChallenge.Release();
        }
        currentChallenge = ChallengeFactory.CreateChallenge(currentChallengeOrderId, challengeId, null);
        if (currentChallenge != null)
        {
            currentChallenge.Start();
        }
        // Marks the rebuild for the next save in Update.
        hasAnyChallengeChange = true;
    }

    private void OnChallengeStart(object[] args)
    {
    }

    private void OnChallengeUpdate(object[] args)
    {
        // Update, complete and reward messages only mark state as changed; the save itself happens
        // in Update.
        hasAnyChallengeChange = true;
    }

    private void OnChallengeComplete(object[] args)
    {
        hasAnyChallengeChange = true;
    }

    private void OnChallengeReward(object[] args)
    {
        hasAnyChallengeChange = true;
    }
}

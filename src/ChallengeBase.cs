/*
 * Runs one challenge's lifecycle for concrete subclasses. Init restores progress, state and
 * decoded custom data from a saved record. Start moves the challenge to Processing, Update
 * forwards frames only while Processing, and UpdateProgress or NotifyComplete end it once progress
 * reaches target. Subclasses hook in through OnInit, OnStart, OnUpdate, OnEnd and
 * FillPersistentCustomInfo, and each transition is broadcast through MessageHandler with the
 * challenge id.
 */
using System.Collections;
using Scripts.Core.Message;
using UnityEngine;
using System;

/// <summary>
/// 挑战基类
/// </summary>
public abstract class ChallengeBase
{
    public ChallengeConfigProto challengeConfig;
    public int orderId;
    public int progress;
    /// <summary>
    /// Progress needed to complete; Start and UpdateProgress both complete the challenge when
    /// progress &gt;= target.
    /// </summary>
    public int target;
    public string description;
    public ChallengeState challengeState;

    public void Init(int orderId, ChallengeConfigProto challengeConfig, ChallengePersistentInfo challengePersistentInfo)
    {
        this.challengeConfig = challengeConfig;
        this.orderId = orderId;
        this.progress = (challengePersistentInfo == null) ? 0 : challengePersistentInfo.progress;
        this.challengeState = (challengePersistentInfo == null) ? ChallengeState.Init : challengePersistentInfo.challengeState;
        var customInfoHashTable = challengePersistentInfo == null ? null : JSON.JsonDecode(challengePersistentInfo.customInfo) as Hashtable;
        try
        {
            // If the subclass throws while reading saved custom data, the error is logged and
            // OnInit runs again with null, so the challenge still initialises from config alone.
            OnInit(challengeConfig, customInfoHashTable);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            OnInit(challengeConfig, null);
        }
    }

    public void Start()
    {
        challengeState = ChallengeState.Processing;
        OnStart();
        MessageHandler.Instance.notify(Messages.CHALLENGE_START, challengeConfig.challengeId);

        // 对于那些完成条件已经是达成状态的挑战，需要直接更新进度
        if (progress >= target)
        {
            NotifyComplete();
        }
    }

    public void Update(float deltaTime)
    {
        if(challengeState == ChallengeState.Processing)
        {
            OnUpdate(deltaTime);
        }
    }

    public void PickUpReward()
    {
        var reward = ChallengeHelper.GetRandomReward();
        Network.Instance.AchieveComplete(reward, Network.AchieveCompleteCallback);
        challengeState = ChallengeState.Rewarded;
        MessageHandler.Instance.notify(Messages.CHALLENGE_REWARD, challengeConfig.challengeId, reward);
    }

    public void Release()
    {
        // OnEnd runs only for a challenge still in Processing, because NotifyComplete has already
        // called OnEnd for completed ones.
        if (challengeState == ChallengeState.Processing)
        {
            OnEnd();
        }
    }

    public string GetPersistentCustomInfo()
    {
        var hashTable = new Hashtable();
        // With no override the hashtable stays empty and the result is an empty JSON object.
        FillPersistentCustomInfo(hashTable);
        return JSON.JsonEncode(hashTable);
    }

    protected abstract void OnInit(ChallengeConfigProto challengeConfig, Hashtable customInfoHashTable);

    /// <summary>
    /// 填充由基类持久化的附加信息
    /// </summary>
    /// <param name="customInfoHashTable"></param>
    protected virtual void FillPersistentCustomInfo(Hashtable customInfoHashTable) { }

    protected virtual void OnStart() { }

    protected virtual void OnUpdate(float deltaTime) { }

    protected virtual void OnEnd() { }

    /// <summary>
    /// 更新进度
    /// </summary>
    /// <param name="change">变化值</param>
    protected void UpdateProgress(int change)
    {
        // Example: progress 4, target 5 and change 1 give 5, so the update message is followed by
        // completion.
        progress += change;
        MessageHandler.Instance.notify(Messages.CHALLENGE_UPDATE, challengeConfig.challengeId);
        if (progress >= target)
        {
            NotifyComplete();
        }
    }

    /// <summary>
    /// 通知挑战已完成
    /// </summary>
    protected void NotifyComplete()
    {
        challengeState = ChallengeState.Completed;
        OnEnd();
        MessageHandler.Instance.notify(Messages.CHALLENGE_COMPLETE, challengeConfig.challengeId);
    }
}

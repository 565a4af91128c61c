/*
 * Base class for one tutorial step that turns the manager's per-frame Update calls into a start,
 * run and end lifecycle. Subclasses supply OnUpdate and may override the hooks. OnStart runs on
 * the first Update, and OnEnd runs at most once, either when OnUpdate reports Done or when Abort
 * hits a running phase. The manager calls CallBeforeStart and CallAfterEnd around the hand-over
 * between phases.
 */
using System.Collections.Generic;

public abstract class BeginnerGuidePhase
{
    enum InternalState
    {
        Unknown,
        //阶段开始前
        Start,
        //阶段更新中
        Running,
        //阶段结束
        Done,
    };

    /// <summary>
    /// Starts at Start so the first Update calls OnStart; Unknown is never assigned in this class.
    /// </summary>
    private InternalState _internalState = InternalState.Start;

    protected BeginnerGuidePhase()
    {
    }

    public PhaseState Update()
    {
        // Once the phase is Done, later calls return Done at once without calling any hook.
        if (_internalState == InternalState.Done)
        {
            return PhaseState.Done;
        }

        PhaseState state = PhaseState.Running;

        //阶段开始前
        if (_internalState == InternalState.Start)
        {
            // There is no return after OnStart: the same call falls through to OnUpdate, so the
            // first frame both starts and updates the phase.
            OnStart();

            //阶段开始中
            _internalState = InternalState.Running;
        }

        //阶段开始中
        if (_internalState == InternalState.Running)
        {
            state = OnUpdate();
            if (state == PhaseState.Done)
            {
                //阶段结束
                _internalState = InternalState.Done;
            }
        }

        //阶段开始后
        if (state == PhaseState.Done)
        {
            // Reached only on the call where OnUpdate first returns Done, because later calls exit
            // at the top.
            OnEnd();
            _internalState = InternalState.Done;
        }
        return state;
    }

    //virtual
    public virtual List<GameManager.RowData> LoadRowData()
    {
        // Default row: one empty (NONE) cell with value 0 for each column.
        List<GameManager.RowData> rowDataList = GameManager.GetInstance().CreateRowData();

        //默认都是空
        for (int j = 0; j < GameManager.GetInstance().columns; j++)
        {
            // One cell per column, each NONE with value 0, appended to the list returned by
            // CreateRowData.
            rowDataList.Add(new GameManager.RowData(DATATYPE.NONE, 0));
        }

        return rowDataList;
    }

    //脚本中断
    public void Abort()
    {
        // A phase still in Start or already Done skips OnEnd, so OnEnd never runs twice and never
        // runs before OnStart.
        if (_internalState == InternalState.Running)
        {
            OnEnd();
            _internalState = InternalState.Done;
        }
    }

    //执行引导
    public void CallBeforeStart()
    {
        OnBeforeStart();
    }

    public void CallAfterEnd()
    {
        OnAfterEnd();
    }

    #region 子类实现
    //子类实现
    protected abstract PhaseState OnUpdate();

    //virtual
    protected virtual void OnStart()
    {
    }

    //virtual
    protected virtual void OnEnd()
    {
    }

    //virtual
    protected virtual void OnBeforeStart()
    {
    }

    //virtual
    protected virtual void OnAfterEnd()
    {
    }
    #endregion
}

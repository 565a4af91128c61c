/*
 * Holds the block, wall and food on one map node and tears them down together. DestroyNode first
 * kills any running block tween, then releases each object only if it still exists. It clears all
 * three references either way.
 */
using DG.Tweening;
using UnityEngine;
using SnakeBalls;

public class MapNode
{
    public Block _block;
    public Bar _wall;
    public BallItem _food;

    public int nodeName;

    public int _mapRow;

    public MapNode(int name)
    {
        nodeName = name;
    }

    public void DestroyNode()
    {
        if (_block != null && _block.CurrentSeq != null)
        {
            _block.CurrentSeq.Kill();
        }

        // The Code check means only an object still tagged with this node's name is released. An
        // object that now carries another code is only dropped from this node.
        if (_block != null && _block.Code == nodeName && !_block.PoolInstanceIsDestroyed)
        {
            _block.Kill(true);
        }

        _block = null;

        if (_wall != null && _wall.Code == nodeName && !_wall.PoolInstanceIsDestroyed)
        {
            _wall.ReStore();
        }

        _wall = null;

        if (_food != null && _food.Code == nodeName && !_food.PoolInstanceIsDestroyed)
        {
            _food.Hit();
        }

        _food = null;
    }
}

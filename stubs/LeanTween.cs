// A small working replacement for LeanTween, which cannot be had here: only the calls that the
// scripts make. Tweens run linearly from where the object is to the target over the given time,
// advanced by Time.deltaTime in LeanTween.update(), which the host calls once a frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
    linear,
}

public class LTDescr
{
    public GameObject       m_object;
    public float            m_time;
    public float            m_passed;
    public bool             m_isPingPong;
    public Action<float>    m_apply;

    /// Back and forth between the start and the target, for ever.
    public LTDescr setLoopPingPong()
    {
        m_isPingPong = true;
        return this;
    }
}

public static class LeanTween
{
    private static readonly List<LTDescr> s_tweens = new List<LTDescr>();

    public static LTDescr moveY(GameObject p_object, float p_to, float p_time)
    {
        Transform l_transform = p_object.transform;
        Vector3 l_from = l_transform.position;
        return Add(p_object, p_time, _t => l_transform.position = new Vector3(l_from.x, Lerp(l_from.y, p_to, _t), l_from.z));
    }

    public static LTDescr moveLocalY(GameObject p_object, float p_to, float p_time)
    {
        Vector3 l_to = p_object.transform.localPosition;
        l_to.y = p_to;
        return moveLocal(p_object, l_to, p_time);
    }

    public static LTDescr moveLocal(GameObject p_object, Vector3 p_to, float p_time)
    {
        Transform l_transform = p_object.transform;
        Vector3 l_from = l_transform.localPosition;
        return Add(p_object, p_time, _t => l_transform.localPosition = new Vector3(Lerp(l_from.x, p_to.x, _t), Lerp(l_from.y, p_to.y, _t), Lerp(l_from.z, p_to.z, _t)));
    }

    /// Tweens the colour of the object's renderer material.
    public static LTDescr color(GameObject p_object, Color p_to, float p_time)
    {
        Material l_material = p_object.GetComponent<Renderer>().material;
        Color l_from = l_material.color;
        return Add(p_object, p_time, _t => l_material.color = new Color(Lerp(l_from.r, p_to.r, _t), Lerp(l_from.g, p_to.g, _t), Lerp(l_from.b, p_to.b, _t), Lerp(l_from.a, p_to.a, _t)));
    }

    public static void cancel(GameObject p_object)
    {
        s_tweens.RemoveAll(_tween => _tween.m_object == p_object);
    }

    /// <summary>
    /// Unlike LeanTween, which advances its tweens itself each frame, this stub moves them only
    /// when the host calls update().
    /// </summary>
    public static void update()
    {
        foreach (LTDescr _tween in s_tweens.ToArray())
        {
            _tween.m_passed += Time.deltaTime;
            float l_t = _tween.m_passed / _tween.m_time;
            if (_tween.m_isPingPong)
            {
                l_t %= 2.0f;
                _tween.m_apply(l_t > 1.0f ? 2.0f - l_t : l_t);
            }
            else
            {
                _tween.m_apply(Math.Min(l_t, 1.0f));
            }
        }
        s_tweens.RemoveAll(_tween => !_tween.m_isPingPong && _tween.m_passed >= _tween.m_time);
    }

    private static LTDescr Add(GameObject p_object, float p_time, Action<float> p_apply)
    {
        LTDescr l_tween = new LTDescr { m_object = p_object, m_time = p_time, m_apply = p_apply };
        s_tweens.Add(l_tween);
        return l_tween;
    }

    private static float Lerp(float p_from, float p_to, float p_t)
    {
        return p_from + (p_to - p_from) * p_t;
    }
}

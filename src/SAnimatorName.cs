/*
 * Animator state name strings grouped by action: idle, walk, run, bicycle idle, bicycle, fishing,
 * fishing finish, swim and swim idle. Each action has back, forward and right variants.
 * PlayTweenTime adds duration constants. Each string equals its constant's name, so renaming a
 * state also needs the value changed here.
 */
using UnityEngine;


public class SAnimatorName
{
    public const string idle_back = "idle_back";
    public const string idle_forward = "idle_forward";
    public const string idle_right = "idle_right";
    public const string walk_back = "walk_back";
    public const string walk_forward = "walk_forward";
    public const string walk_right = "walk_right";
    public const string run_back = "run_back";
    public const string run_forward = "run_forward";
    public const string run_right = "run_right";
    public const string bicycle_idle_back = "bicycle_idle_back";
    public const string bicycle_idle_forward = "bicycle_idle_forward";
    public const string bicycle_idle_right = "bicycle_idle_right";
    public const string bicycle_back = "bicycle_back";
    public const string bicycle_forward = "bicycle_forward";
    public const string bicycle_right = "bicycle_right";
    public const string fishing_back = "fishing_back";
    public const string fishing_forward = "fishing_forward";
    public const string fishing_right = "fishing_right";
    public const string fishing_finish_back = "fishing_finish_back";
    public const string fishing_finish_forward = "fishing_finish_forward";
    public const string fishing_finish_right = "fishing_finish_right";
    public const string swim_back = "swim_back";
    public const string swim_forward = "swim_forward";
    public const string swim_right = "swim_right";
    public const string swim_idle_back = "swim_idle_back";
    public const string swim_idle_forward = "swim_idle_forward";
    public const string swim_idle_right = "swim_idle_right";
}

public class PlayTweenTime
{
    /// <summary>
    /// Each step halves the time: walk 0.3, run 0.15, bicycle 0.075. Jump shares run's 0.15.
    /// </summary>
    public const float walk = 0.3f;
    public const float run = 0.15f;
    public const float bicycle = 0.075f;
    public const float Jump = 0.15f;
    public const float dialogue = 0.05f;
}

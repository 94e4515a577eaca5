/*
 * Drives a day cycle from one value, timeOfDay in 0 to 1. Each change re-evaluates emission
 * intensity and channel on the listed materials, URP Bloom intensity, threshold and scatter, and
 * the color, intensity and falloff of the listed Light2D lights, each from its own morning, noon
 * and night values. The axis is split by dayTimeRatio and morningRatio into a morning-to-noon
 * ramp, a noon plateau and a noon-to-night ramp, and each ramp is eased by a power curve and a
 * smoothstep. In play mode, Update advances time if auto time is on and calls UpdateAll, which
 * skips work while timeOfDay is unchanged; LateUpdate writes Bloom again every frame. Outside play
 * mode, only public methods such as SetTimeOfDay or ForceRefresh apply values.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using System.Collections.Generic;

/// <summary>
/// 天气材质控制脚本
/// 时间轴：早晨(0-0.35) → 中午(0.35-0.45) → 晚上(0.45-1.0)
/// </summary>
[ExecuteInEditMode]
public class SkyTime : MonoBehaviour
{
    /// <summary>
    /// Entries that are null, have no material or are disabled are skipped by UpdateMaterials.
    /// </summary>
    [Header("材质球列表")]
    [Tooltip("每个材质球可单独设置三个时间段的参数")]
    public List<MaterialTimeData> materialDataList = new List<MaterialTimeData>();

    /// <summary>
    /// These names are turned into property IDs only in InitializePropertyIDs, so a name changed
    /// later takes effect after OnEnable or ForceRefresh.
    /// </summary>
    [Header("Shader属性设置")]
    [Tooltip("Shader中Emission Intensity的属性名")]
    public string emissionIntensityPropertyName = "_EmissionIntensity";
    [Tooltip("Shader中Emission Channel的属性名")]
    public string emissionChannelPropertyName = "_EmissionChannel";

    /// <summary>
    /// When this is left empty, InitializeBloom stores the first Volume found in the scene here and
    /// keeps it.
    /// </summary>
    [Header("后处理设置")]
    [Tooltip("后处理Volume组件 (如果为空会自动查找)")]
    public Volume postProcessVolume;
    [Tooltip("是否控制Bloom后处理")]
    public bool controlBloom = true;
    [Tooltip("Bloom时间参数设置")]
    public BloomTimeSettings bloomSettings = new BloomTimeSettings();

    [Header("Light2D设置")]
    [Tooltip("是否控制Light2D灯光")]
    public bool controlLight2D = true;
    [Tooltip("Light2D灯光列表 (每个可单独设置参数)")]
    public List<Light2DTimeData> light2DDataList = new List<Light2DTimeData>();

    /// <summary>
    /// Auto time wraps this with Mathf.Repeat and SetTimeOfDay clamps it, so both keep it in 0 to
    /// 1.
    /// </summary>
    [Header("时间控制")]
    [Tooltip("时间滑条：0=早晨 → 中午点 → 1=晚上")]
    [Range(0f, 1f)]
    public float timeOfDay = 0f;

    /// <summary>
    /// This is the night point of the axis; the noon point is dayTimeRatio times morningRatio,
    /// which is 0.25 with the defaults.
    /// </summary>
    [Header("时间比例设置")]
    [Tooltip("白天（早晨+中午）在时间轴上的占比，剩余为晚上")]
    [Range(0.1f, 0.9f)]
    public float dayTimeRatio = 0.5f;
    [Tooltip("早晨在白天中的占比（白天 = 早晨 + 中午）")]
    [Range(0.1f, 0.9f)]
    public float morningRatio = 0.5f;

    /// <summary>
    /// Used as the exponent 1/speed on ramp progress: at speed 2, a progress of 0.25 becomes 0.5,
    /// so the ramp reaches its target sooner.
    /// </summary>
    [Header("过渡速度设置")]
    [Tooltip("晚上过渡加速系数 (>1加速到达晚上效果, <1减缓过渡, =1正常)")]
    [Range(0.1f, 5f)]
    public float nightTransitionSpeed = 1f;
    [Tooltip("早晨过渡加速系数 (>1加速到达中午效果, <1减缓过渡, =1正常)")]
    [Range(0.1f, 5f)]
    public float morningTransitionSpeed = 1f;
    /// <summary>
    /// Auto time adds 0.1 times this value per second, so at 1 a full cycle takes 10 seconds.
    /// </summary>
    [Tooltip("时间缩放倍数")]
    public float timeScale = 1f;

    [Header("自动时间控制")]
    [Tooltip("是否启用基于Time的自动时间控制")]
    public bool useAutoTime = false;
    /// <summary>
    /// Added once on the next auto update and then reset to 0, so it acts as a one-time jump.
    /// </summary>
    [Tooltip("自动时间的起始偏移")]
    public float timeOffset = 0f;

    /// <summary>
    /// -1 lies outside 0 to 1, so setting it forces the next UpdateAll to recompute.
    /// </summary>
    private float _lastTimeOfDay = -1f;
    private int _emissionIntensityPropertyID;
    private int _emissionChannelPropertyID;
    private Bloom _bloom;
    /// <summary>
    /// True only once a Bloom override has been found in the Volume profile; while it is false,
    /// UpdateBloom retries the search.
    /// </summary>
    private bool _bloomInitialized = false;

    // Emission Channel 枚举
    public enum EmissionChannel
    {
        /// <summary>
        /// These integer values are written to the channel property as floats.
        /// </summary>
        R = 0, // 0-3 color channels
        G = 1,
        B = 2,
        A = 3
    }

    // 每个材质球的时间参数
    [System.Serializable]
    public class MaterialTimeData
    {
        [Tooltip("目标材质球")]
        public Material material;

        [Header("Emission Intensity 设置")]
        [Tooltip("早晨的Emission Intensity")]
        public float morningIntensity = 1.5f;
        [Tooltip("中午的Emission Intensity")]
        public float noonIntensity = 2.0f;
        [Tooltip("晚上的Emission Intensity")]
        public float nightIntensity = 0.3f;

        [Header("Emission Channel 设置")]
        [Tooltip("是否控制Emission Channel")]
        public bool controlEmissionChannel = true;
        [Tooltip("早晨使用的Emission通道 (R/G/B/A)")]
        public EmissionChannel morningChannel = EmissionChannel.R;
        [Tooltip("晚上使用的Emission通道 (R/G/B/A)")]
        public EmissionChannel nightChannel = EmissionChannel.G;
        /// <summary>
        /// Compared with a strict less-than, so a time equal to this value already uses
        /// nightChannel.
        /// </summary>
        [Tooltip("Channel切换的时间点 (0-1)，小于此值用早晨Channel，大于此值用晚上Channel")]
        [Range(0f, 1f)]
        public float channelSwitchTime = 0.5f;

        [Tooltip("是否启用此材质球的控制")]
        public bool enabled = true;

        [HideInInspector]
        public bool foldout = true;
    }

    // Bloom 时间参数
    [System.Serializable]
    public class BloomTimeSettings
    {
        [Header("Bloom Intensity 设置")]
        [Tooltip("早晨的Bloom Intensity")]
        public float morningIntensity = 0.5f;
        [Tooltip("中午的Bloom Intensity")]
        public float noonIntensity = 1.0f;
        [Tooltip("晚上的Bloom Intensity")]
        public float nightIntensity = 2.0f;

        [Header("Bloom Threshold 设置")]
        [Tooltip("早晨的Bloom Threshold")]
        public float morningThreshold = 1.0f;
        [Tooltip("中午的Bloom Threshold")]
        public float noonThreshold = 0.9f;
        [Tooltip("晚上的Bloom Threshold")]
        public float nightThreshold = 0.8f;

        [Header("Bloom Scatter 设置")]
        [Tooltip("早晨的Bloom Scatter")]
        [Range(0f, 1f)]
        public float morningScatter = 0.5f;
        [Tooltip("中午的Bloom Scatter")]
        [Range(0f, 1f)]
        public float noonScatter = 0.6f;
        [Tooltip("晚上的Bloom Scatter")]
        [Range(0f, 1f)]
        public float nightScatter = 0.7f;
    }

    // 每个Light2D的时间参数
    [System.Serializable]
    public class Light2DTimeData
    {
        [Tooltip("目标Light2D")]
        public Light2D light2D;

        [Header("颜色设置")]
        [Tooltip("早晨的灯光颜色")]
        public Color morningColor = new Color(1f, 0.9f, 0.7f);
        [Tooltip("中午的灯光颜色")]
        public Color noonColor = Color.white;
        [Tooltip("晚上的灯光颜色")]
        public Color nightColor = new Color(0.5f, 0.6f, 0.9f);

        [Header("强度设置")]
        [Tooltip("早晨的灯光强度")]
        public float morningIntensity = 0.8f;
        [Tooltip("中午的灯光强度")]
        public float noonIntensity = 1.2f;
        [Tooltip("晚上的灯光强度")]
        public float nightIntensity = 0.4f;

        /// <summary>
        /// When false, the light's falloff intensity is left as it is.
        /// </summary>
        [Header("衰减设置 (可选)")]
        [Tooltip("是否控制衰减强度")]
        public bool controlFalloff = false;
        [Tooltip("早晨的衰减强度")]
        [Range(0f, 1f)]
        public float morningFalloff = 0.5f;
        [Tooltip("中午的衰减强度")]
        [Range(0f, 1f)]
        public float noonFalloff = 0.5f;
        [Tooltip("晚上的衰减强度")]
        [Range(0f, 1f)]
        public float nightFalloff = 0.5f;

        [Tooltip("是否启用此灯光的控制")]
        public bool enabled = true;

        [HideInInspector]
        public bool foldout = true;
    }

    void Awake()
    {
        InitializePropertyIDs();
    }

    void Start()
    {
        // Only in play mode: the Bloom lookup is redone and the sentinel reset, so the first frame
        // applies all values before Update.
        if (Application.isPlaying)
        {
            _bloomInitialized = false;
            InitializeBloom();
            _lastTimeOfDay = -1f;
            UpdateAll();
        }
    }

    void OnEnable()
    {
        // Runs in edit mode too because of ExecuteInEditMode; clearing _bloomInitialized makes a
        // re-enabled component search for Bloom again, but no values are applied here.
        InitializePropertyIDs();
        _lastTimeOfDay = -1f;
        _bloomInitialized = false;
        InitializeBloom();
    }

    void OnDisable()
    {
        // Keep initialized state
    }

    private void InitializePropertyIDs()
    {
        _emissionIntensityPropertyID = Shader.PropertyToID(emissionIntensityPropertyName);
        _emissionChannelPropertyID = Shader.PropertyToID(emissionChannelPropertyName);
    }

    private void InitializeBloom()
    {
        // Returns early once Bloom has been found, so the scene search and TryGet repeat only
        // until they succeed.
        if (_bloomInitialized)
            return;

        // 尝试自动查找 Volume
        if (postProcessVolume == null)
        {
            postProcessVolume = FindFirstObjectByType<Volume>();
        }

        // 尝试自动查找 Bloom 效果
        if (postProcessVolume != null && postProcessVolume.profile != null)
        {
            // TryGet leaves _bloom null when the profile has no Bloom, which keeps
            // _bloomInitialized false.
            postProcessVolume.profile.TryGet(out _bloom);
            _bloomInitialized = _bloom != null;

            // Warnings appear only in play mode with Bloom control on; a Volume with no profile
            // logs nothing.
            if (Application.isPlaying && !_bloomInitialized && controlBloom)
            {
                Debug.LogWarning("[SkyTime] 未找到Bloom效果，请确保Volume Profile中已添加Bloom效果。");
            }
        }
        else if (Application.isPlaying && controlBloom && postProcessVolume == null)
        {
            Debug.LogWarning("[SkyTime] 未找到Post Process Volume，请手动指定或在场景中添加Volume组件。");
        }
    }

    void Update()
    {
        if (!Application.isPlaying)
            return;

        // 自动时间控制
        if (useAutoTime)
        {
            // Time advances before UpdateAll so the new time is applied in the same frame.
            UpdateAutoTime(Time.deltaTime);
        }

        UpdateAll();
    }

    void LateUpdate()
    {
        if (!Application.isPlaying)
            return;

        // Post Process Volume 需要在 LateUpdate 阶段应用
        if (controlBloom && _bloom != null)
        {
            float bloomIntensity = EvaluateBloomIntensity(timeOfDay);
            float bloomThreshold = EvaluateBloomThreshold(timeOfDay);
            float bloomScatter = EvaluateBloomScatter(timeOfDay);

            _bloom.intensity.Override(bloomIntensity);
            _bloom.threshold.Override(bloomThreshold);
            _bloom.scatter.Override(bloomScatter);
        }
    }

    private void UpdateAutoTime(float deltaTime)
    {
        // At 50 frames per second and timeScale 1, this adds 0.002 per frame.
        timeOfDay += deltaTime * timeScale * 0.1f;
        // Wraps into 0 to 1: 0.98 plus an offset of 0.05 gives 0.03.
        timeOfDay = Mathf.Repeat(timeOfDay + timeOffset, 1f);
        timeOffset = 0f;
    }

    private void UpdateAll()
    {
        // 避免重复计算
        if (Mathf.Approximately(_lastTimeOfDay, timeOfDay))
            return;

        _lastTimeOfDay = timeOfDay;

        // 更新所有材质
        UpdateMaterials();

        // 更新Bloom
        UpdateBloom();

        // 更新Light2D
        UpdateLight2D();
    }

    private void UpdateMaterials()
    {
        foreach (var data in materialDataList)
        {
            if (data == null || data.material == null || !data.enabled)
                continue;

            // 设置Emission Intensity
            if (data.material.HasProperty(_emissionIntensityPropertyID))
            {
                float intensity = EvaluateIntensity(timeOfDay, data);
                data.material.SetFloat(_emissionIntensityPropertyID, intensity);
            }

            // 设置Emission Channel
            if (data.controlEmissionChannel && data.material.HasProperty(_emissionChannelPropertyID))
            {
                EmissionChannel channel = EvaluateChannel(timeOfDay, data);
                data.material.SetFloat(_emissionChannelPropertyID, (float)channel);
            }
        }
    }

    private void UpdateBloom()
    {
        if (!controlBloom)
            return;

        // This is a lazy retry, so a Volume or Bloom added later is picked up on a later change of
        // time.
        if (!_bloomInitialized)
        {
            InitializeBloom();
        }

        if (_bloom == null)
            return;

        float bloomIntensity = EvaluateBloomIntensity(timeOfDay);
        float bloomThreshold = EvaluateBloomThreshold(timeOfDay);
        float bloomScatter = EvaluateBloomScatter(timeOfDay);

        _bloom.intensity.Override(bloomIntensity);
        _bloom.threshold.Override(bloomThreshold);
        _bloom.scatter.Override(bloomScatter);
    }

    private void UpdateLight2D()
    {
        if (!controlLight2D)
            return;

        foreach (var data in light2DDataList)
        {
            if (data == null || data.light2D == null || !data.enabled)
                continue;

            // 更新颜色
            var color = EvaluateLight2DColor(timeOfDay, data);
            data.light2D.color = color;

            // 更新强度
            float intensity = EvaluateLight2DIntensity(timeOfDay, data);
            data.light2D.intensity = intensity;

            // 更新衰减 (可选)
            if (data.controlFalloff)
            {
                float falloff = EvaluateLight2DFalloff(timeOfDay, data);
                data.light2D.falloffIntensity = falloff;
            }
        }
    }

    /// <summary>
    /// 获取时间点（noon, night）
    /// </summary>
    private void GetTimeKeyPoints(out float noonPoint, out float nightPoint)
    {
        // With the defaults of 0.5 and 0.5, noon is reached at 0.25 and the night ramp starts at
        // 0.5.
        noonPoint = dayTimeRatio * morningRatio;
        nightPoint = dayTimeRatio;
    }

    /// <summary>
    /// 计算参数值 - 三段式插值 (带过渡加速)
    /// </summary>
    private float EvaluateThreePhaseFloat(float t, float morning, float noon, float night)
    {
        float noonPoint, nightPoint;
        GetTimeKeyPoints(out noonPoint, out nightPoint);

        float result;
        // Ramp to noon: with the default points and speed, t 0.125 gives progress 0.5 and
        // smoothstep 0.5, so a light going from 0.8 to 1.2 gets 1.0.
        if (t <= noonPoint)
        {
            // 早晨 → 中午 (带过渡速度)
            float rawT = noonPoint > 0 ? t / noonPoint : 0f;
            float adjustedT = ApplyTransitionSpeed(rawT, morningTransitionSpeed);
            result = Mathf.Lerp(morning, noon, SmoothStep(adjustedT));
        }
        else if (t <= nightPoint)
        {
            // 中午 (保持)
            result = noon;
        }
        else
        {
            // 中午 → 晚上 (带过渡速度)
            float remaining = 1f - nightPoint;
            // If the night point reaches 1 there is no night span, and progress is taken as 1, the
            // full night value.
            float rawT = remaining > 0 ? (t - nightPoint) / remaining : 1f;
            float adjustedT = ApplyTransitionSpeed(rawT, nightTransitionSpeed);
            result = Mathf.Lerp(noon, night, SmoothStep(adjustedT));
        }

        return result;
    }

    /// <summary>
    /// 计算颜色 - 三段式插值 (带过渡加速)
    /// </summary>
    private Color EvaluateThreePhaseColor(float t, Color morning, Color noon, Color night)
    {
        // Uses the same three-phase rule as EvaluateThreePhaseFloat, but with Color.Lerp, so each
        // channel, alpha included, is blended.
        float noonPoint, nightPoint;
        GetTimeKeyPoints(out noonPoint, out nightPoint);

        Color result;
        if (t <= noonPoint)
        {
            // 早晨 → 中午 (带过渡速度)
            float rawT = noonPoint > 0 ? t / noonPoint : 0f;
            float adjustedT = ApplyTransitionSpeed(rawT, morningTransitionSpeed);
            result = Color.Lerp(morning, noon, SmoothStep(adjustedT));
        }
        else if (t <= nightPoint)
        {
            // 中午 (保持)
            result = noon;
        }
        else
        {
            // 中午 → 晚上 (带过渡速度)
            float remaining = 1f - nightPoint;
            float rawT = remaining > 0 ? (t - nightPoint) / remaining : 1f;
            float adjustedT = ApplyTransitionSpeed(rawT, nightTransitionSpeed);
            result = Color.Lerp(noon, night, SmoothStep(adjustedT));
        }

        return result;
    }

    /// <summary>
    /// 应用过渡速度到归一化时间
    /// </summary>
    private float ApplyTransitionSpeed(float normalizedT, float speed)
    {
        // Speed 1 skips Pow. For other speeds, Pow keeps 0 at 0 and 1 at 1, so the ends of each
        // ramp still meet the neighbouring values.
        if (Mathf.Approximately(speed, 1f))
            return normalizedT;
        return Mathf.Pow(normalizedT, 1f / speed);
    }

    private float EvaluateIntensity(float t, MaterialTimeData data)
    {
        return EvaluateThreePhaseFloat(t, data.morningIntensity, data.noonIntensity, data.nightIntensity);
    }

    private EmissionChannel EvaluateChannel(float t, MaterialTimeData data)
    {
        if (t < data.channelSwitchTime)
            return data.morningChannel;
        else
            return data.nightChannel;
    }

    private float EvaluateBloomIntensity(float t)
    {
        return EvaluateThreePhaseFloat(t, bloomSettings.morningIntensity, bloomSettings.noonIntensity, bloomSettings.nightIntensity);
    }

    private float EvaluateBloomThreshold(float t)
    {
        return EvaluateThreePhaseFloat(t, bloomSettings.morningThreshold, bloomSettings.noonThreshold, bloomSettings.nightThreshold);
    }

    private float EvaluateBloomScatter(float t)
    {
        return EvaluateThreePhaseFloat(t, bloomSettings.morningScatter, bloomSettings.noonScatter, bloomSettings.nightScatter);
    }

    private Color EvaluateLight2DColor(float t, Light2DTimeData data)
    {
        return EvaluateThreePhaseColor(t, data.morningColor, data.noonColor, data.nightColor);
    }

    private float EvaluateLight2DIntensity(float t, Light2DTimeData data)
    {
        return EvaluateThreePhaseFloat(t, data.morningIntensity, data.noonIntensity, data.nightIntensity);
    }

    private float EvaluateLight2DFalloff(float t, Light2DTimeData data)
    {
        return EvaluateThreePhaseFloat(t, data.morningFalloff, data.noonFalloff, data.nightFalloff);
    }

    // 辅助方法
    private float SmoothStep(float t)
    {
        // The cubic 3t² − 2t³ maps 0, 0.5 and 1 to themselves and has zero slope at both ends, so
        // a ramp eases into noon and into night.
        return t * t * (3f - 2f * t);
    }

    // 公共API
    public void SetTimeOfDay(float time)
    {
        // Clamps to 0 to 1 and resets the sentinel, so values are applied at once, even in edit
        // mode and even for an unchanged time; Bloom is written too, because UpdateAll calls
        // UpdateBloom.
        timeOfDay = Mathf.Clamp01(time);
        _lastTimeOfDay = -1f;
        UpdateAll();
    }

    /// <summary>
    /// 获取指定材质球的Emission Intensity
    /// </summary>
    public float GetCurrentIntensity(int index)
    {
        // An index out of range or a null entry gives 0. The enabled flag and a missing material
        // are not checked, so this reports what the entry would produce.
        if (index >= 0 && index < materialDataList.Count && materialDataList[index] != null)
        {
            return EvaluateIntensity(timeOfDay, materialDataList[index]);
        }
        return 0f;
    }

    /// <summary>
    /// 获取指定材质的Emission Intensity
    /// </summary>
    public float GetCurrentIntensity(Material material)
    {
        // Returns the value for the first entry holding this material, or 0 if none does.
        var data = materialDataList.Find(d => d != null && d.material == material);
        if (data != null)
        {
            return EvaluateIntensity(timeOfDay, data);
        }
        return 0f;
    }

    /// <summary>
    /// 获取指定材质球的当前Emission Channel
    /// </summary>
    public EmissionChannel GetCurrentChannel(int index)
    {
        if (index >= 0 && index < materialDataList.Count && materialDataList[index] != null)
        {
            return EvaluateChannel(timeOfDay, materialDataList[index]);
        }
        // Falls back to R, value 0, for a bad index.
        return EmissionChannel.R;
    }

    /// <summary>
    /// 获取当前Bloom Intensity
    /// </summary>
    public float GetCurrentBloomIntensity()
    {
        // Computed from the settings at the current time, whether or not Bloom was found or is
        // controlled.
        return EvaluateBloomIntensity(timeOfDay);
    }

    /// <summary>
    /// 获取当前Bloom Threshold
    /// </summary>
    public float GetCurrentBloomThreshold()
    {
        return EvaluateBloomThreshold(timeOfDay);
    }

    /// <summary>
    /// 获取当前Bloom Scatter
    /// </summary>
    public float GetCurrentBloomScatter()
    {
        return EvaluateBloomScatter(timeOfDay);
    }

    /// <summary>
    /// 获取指定Light2D的当前颜色
    /// </summary>
    public Color GetCurrentLight2DColor(int index)
    {
        if (index >= 0 && index < light2DDataList.Count && light2DDataList[index] != null)
        {
            return EvaluateLight2DColor(timeOfDay, light2DDataList[index]);
        }
        // Fallbacks for a bad index or a null entry: white here, 1 for intensity and 0.5 for
        // falloff.
        return Color.white;
    }

    /// <summary>
    /// 获取指定Light2D的当前强度
    /// </summary>
    public float GetCurrentLight2DIntensity(int index)
    {
        if (index >= 0 && index < light2DDataList.Count && light2DDataList[index] != null)
        {
            return EvaluateLight2DIntensity(timeOfDay, light2DDataList[index]);
        }
        return 1f;
    }

    /// <summary>
    /// 获取指定Light2D的当前衰减
    /// </summary>
    public float GetCurrentLight2DFalloff(int index)
    {
        if (index >= 0 && index < light2DDataList.Count && light2DDataList[index] != null)
        {
            return EvaluateLight2DFalloff(timeOfDay, light2DDataList[index]);
        }
        return 0.5f;
    }

    /// <summary>
    /// 强制刷新所有材质
    /// </summary>
    public void ForceRefresh()
    {
        // Re-reads the property names and redoes the Bloom search before applying everything, for
        // use after fields have changed.
        _lastTimeOfDay = -1f;
        InitializePropertyIDs();
        _bloomInitialized = false;
        InitializeBloom();
        UpdateAll();
    }

    /// <summary>
    /// 启用/禁用Bloom控制
    /// </summary>
    public void SetBloomControl(bool enabled)
    {
        controlBloom = enabled;
        // Turning control off only stops further writes; the last overrides stay on the Bloom
        // component.
        if (enabled && !_bloomInitialized)
        {
            InitializeBloom();
        }
        // UpdateBloom writes the current values directly, without the unchanged-time check in
        // UpdateAll.
        if (enabled)
        {
            UpdateBloom();
        }
    }

    /// <summary>
    /// 启用/禁用Light2D控制
    /// </summary>
    public void SetLight2DControl(bool enabled)
    {
        controlLight2D = enabled;
        if (enabled)
        {
            // Resetting the sentinel also makes the next UpdateAll in play mode reapply materials
            // and Bloom.
            _lastTimeOfDay = -1f;
            UpdateLight2D();
        }
    }

    /// <summary>
    /// 启用/禁用自动时间控制
    /// </summary>
    public void SetAutoTime(bool enabled, float scale = 1f)
    {
        // Only sets fields; time starts moving on the next play-mode Update.
        useAutoTime = enabled;
        timeScale = scale;
    }

    /// <summary>
    /// 获取当前时间段名称
    /// </summary>
    public string GetCurrentTimePeriodName()
    {
        float noonPoint, nightPoint;
        GetTimeKeyPoints(out noonPoint, out nightPoint);

        // Each ramp is split at its midpoint for naming; with the defaults, the bounds are 0.125,
        // 0.25, 0.5 and 0.75.
        if (timeOfDay < noonPoint * 0.5f)
            return "早晨";
        else if (timeOfDay < noonPoint)
            return "早晨→中午";
        else if (timeOfDay < nightPoint)
            return "中午";
        else if (timeOfDay < nightPoint + (1f - nightPoint) * 0.5f)
            return "中午→晚上";
        else
            return "晚上";
    }

    /// <summary>
    /// 获取时间点信息
    /// </summary>
    public void GetTimePoints(out float noonPoint, out float nightPoint)
    {
        GetTimeKeyPoints(out noonPoint, out nightPoint);
    }

    /// <summary>
    /// 检查是否已初始化
    /// </summary>
    public bool IsInitialized()
    {
        // True when the intensity property ID is nonzero and Bloom is either not controlled or has
        // been found.
        return _emissionIntensityPropertyID != 0 && (!controlBloom || _bloomInitialized);
    }
}

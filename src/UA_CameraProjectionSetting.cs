/*
 * Applies lens shift to the camera's projection in each LateUpdate and publishes a depth-remapped,
 * Y-flipped copy as the global shader matrix _PROJ. It then adds an optional sub-pixel Halton
 * jitter to the camera's own matrix. LensShift resets the projection first every frame, so shift
 * and jitter never pile up across frames.
 */
using UnityEngine;

// Fov をmm単位でセットする、Vertical/Horizontal Shift を独自実装
// Editor Scriptで使うので、ExecuteInEditMode を指定してあります

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class UA_CameraProjectionSetting : MonoBehaviour
{
    [Range(-100.0f,100.0f)]
    public float 垂直レンズシフト;

    [Range(-100.0f,100.0f)]
    public float 水平レンズシフト;

    public float ExtraJitter = 1.0f;
    [HideInInspector]
    public int JitterCount = 0;
    private int CurrentJitter = 0;

    Camera cam;

    void Start()
    {
        cam = camera;
        cam.transparencySortMode = TransparencySortMode.Perspective;
    }

    void LateUpdate()
    {
        LensShift();
        Matrix4x4 CurrentProj = camera.projectionMatrix;

        for (int j = 0; j < 4; ++j)
        {
            // Negating row 1 flips clip-space Y in the matrix handed to shaders.
            CurrentProj[1, j] = -CurrentProj[1, j];
        }


        for (int i = 0; i < 4; ++i)
        {
            // Row 2 becomes half of row 2 plus half of row 3, so depth z/w moves from -1..1 to
            // 0..1.
            CurrentProj[2, i] = CurrentProj[2, i] * 0.5f + CurrentProj[3, i] * 0.5f;
        }

        Shader.SetGlobalMatrix("_PROJ", CurrentProj);

        // Jitter runs after _PROJ is set, so the shader matrix carries the lens shift but no
        // jitter.
        Jitter();
    }

    void LensShift()
    {
        if (垂直レンズシフト != 0f || 水平レンズシフト != 0f)
        {
            cam.ResetProjectionMatrix();
            Matrix4x4 CurrentproMatrix = cam.projectionMatrix;
            // Each unit added to m02 moves the image by half the viewport width, so the ±100 range
            // spans ±2.
            CurrentproMatrix[0, 2] += 水平レンズシフト / 50f;
            CurrentproMatrix[1, 2] += 垂直レンズシフト / 50f;
            cam.projectionMatrix = CurrentproMatrix;
        }
        else
        {
            cam.ResetProjectionMatrix();
        }
    }

    public Matrix4x4 CalcShiftOnly(Matrix4x4 mat)
    {
        if (垂直レンズシフト != 0f || 水平レンズシフト != 0f)
        {
            mat[0, 2] += 水平レンズシフト / 50f;
            mat[1, 2] += 垂直レンズシフト / 50f;
        }

        return mat;
    }

    void Jitter()
    {
        if (JitterCount != 0)
        {

            CurrentJitter++;
            // The index cycles 1, 2, …, JitterCount-1, 0; a JitterCount of zero turns jitter off.
            CurrentJitter %= JitterCount;

            Vector2 Seq = UA_Sequence.HaltonSequence(CurrentJitter, JitterCount);

            Matrix4x4 CurrentProj = camera.projectionMatrix;

            // Halton values in 0..1 become -1..1 and are divided by the screen size. One NDC unit
            // over the width is half a pixel, so the offset stays within half a pixel each way,
            // times ExtraJitter.
            CurrentProj.m02 += (Seq.x * 2f - 1) / Screen.width * ExtraJitter;
            CurrentProj.m12 += (Seq.y * 2f - 1) / Screen.height * ExtraJitter;

            camera.projectionMatrix = CurrentProj;
        }
    }

    public void SetVerticalShift(float f)
    {
        垂直レンズシフト = f;
    }
    public void SetHorizontalShift(float f)
    {
        水平レンズシフト = f;
    }

    public void SetFovMM(float mm)
    {
        // The horizontal angle comes from a 36 mm film width: 36 mm gives 2·atan(18/36) ≈ 53.1°,
        // which on a 16:9 screen is about 31.4° vertical.
        float HFov = MMtoRad(mm);

        // fieldOfView is vertical and in degrees.
        camera.fieldOfView = Mathf.Rad2Deg * HFovToVFov(HFov);
    }

    public float MMtoRad(float f)
    {
        float filmWidth = 36f;
        float RadHFov = 2.0f * Mathf.Atan2(filmWidth / 2.0f, f);

        return RadHFov;
    }

    public float HFovToVFov(float hfov)
    {
        float R = (float)Screen.width / Screen.height;

        float width = 2f * Mathf.Tan( hfov / 2.0f );
        float a = width / R;
        float VFOV = 2f * Mathf.Atan2(a/2.0f, 1.0f);

        return VFOV;
    }
}

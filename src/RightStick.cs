/*
 * Turns look input into a first-person view. Horizontal input yaws the player body, and vertical
 * input pitches this camera within minPitch and maxPitch. Update reads the "Mouse" action directly
 * each frame and scales it by the sensitivities from Start or SetSensitivity. It then rebuilds
 * both rotations from the accumulated angles.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class RightStick : MonoBehaviour
{
    [SerializeField] private InputActionAsset inputActions; // Input Actions Asset
    [SerializeField] private Transform playerBody; // プレイヤー本体の Transform
    [SerializeField] private float minPitch = -60f;  // 上下の回転制限（最小値）
    [SerializeField] private float maxPitch = 80f;  // 上下の回転制限（最大値）

    private float sensitivityX; // マウスのX軸感度
    private float sensitivityY; // マウスのY軸感度
    private InputAction rightStickAction;
    private Vector2 lookInput;
    private float yaw;
    private float pitch;

    // 初期化
    private void OnEnable()
    {
        var gameplayMap = inputActions.FindActionMap("Movement"); // Action Map 名を変更
        rightStickAction = gameplayMap.FindAction("Mouse"); // Actions 名を変更
        rightStickAction.Enable();   
    }

    private void OnDisable()
    {
        rightStickAction.Disable();
    }

    // 入力読み取り（PlayerInput のイベント呼び出し）
    public void OnLook(InputAction.CallbackContext context)
    {
        lookInput = context.ReadValue<Vector2>();
    }

    private void Start()
    {
        yaw = playerBody.eulerAngles.y;  // カメラの初期Y回転
        pitch = transform.localEulerAngles.x;  // カメラの初期X回転

        
        // Values saved under XSPEED and YSPEED replace the defaults below.
        if (PlayerPrefs.HasKey("XSPEED"))
        {
            sensitivityX = PlayerPrefs.GetFloat("XSPEED");
            sensitivityY = PlayerPrefs.GetFloat("YSPEED");
            
        }
        else
        {
            // 保存された値がない場合の初期値
            sensitivityX = 1.8f;
            sensitivityY = 1.5f;
            
        }
        
        
        
    }



    private void Update()
    {

        Vector2 delta = rightStickAction.ReadValue<Vector2>();  // 右スティックの入力

        // マウスの感度を反映
        float mouseX = delta.x * sensitivityX;
        // With a delta of (2, 4) and the default sensitivities, yaw grows by 3.6 degrees and pitch
        // falls by 6 degrees, which tilts the camera upward.
        float mouseY = delta.y * sensitivityY;

        // プレイヤー本体の水平回転
        yaw += mouseX;

        // カメラの縦個転
        pitch -= mouseY;

        // カメラの縦の回転を制限
        pitch = Mathf.Clamp(pitch, minPitch, maxPitch);

        // プレイヤー本体を左右に回転
        playerBody.rotation = Quaternion.Euler(0, yaw, 0);

        // カメラのXユーザー回転
        transform.localRotation = Quaternion.Euler(pitch, 0, 0);
    }

    /// <summary>
    /// The new values apply from the next frame but are not written to PlayerPrefs here.
    /// </summary>
    public void SetSensitivity(float newX, float newY)
    {
        sensitivityX = newX;
        sensitivityY = newY;
    }



}

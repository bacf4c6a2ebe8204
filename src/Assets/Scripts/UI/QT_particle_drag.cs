/*
 * Adds drag and gravity to particles, in the editor as well as at play time. Each LateUpdate
 * copies out the live particles; for those past the first stop_time share of their lifetime, it
 * shrinks each velocity component by stop_speed and subtracts gravity, then writes them back. The
 * steps are applied once per frame and are not scaled by elapsed time, so the strength of the
 * effect depends on frame rate.
 */
using UnityEngine;

[ExecuteInEditMode]
public class QT_particle_drag : MonoBehaviour
{
    //速度
    public float start_speed = 30;

    //停止開始する時間の
    public float stop_time = 0.03F;

    //停止速度
    public float stop_speed = 0.03F;

    //重力
    public Vector3 gravity = Vector3.zero;

    void LateUpdate()
    {

        //パーティクルの数を記憶する
        ParticleSystem.Particle[] part = new ParticleSystem.Particle[GetComponent<ParticleSystem>().particleCount + 1];

        // num is the number of particles actually copied; only that many are processed and written
        // back.
        int num = GetComponent<ParticleSystem>().GetParticles(part);

        //全部のパーティクルを判定する
        //もしパーティクルの残り時間は0.97（97％）より低いかどうか
        for (int i = 0; i < num; i++)
        {

            // remaining/start drops from 1 to 0 over the lifetime; with stop_time 0.03, drag
            // starts once 3% of the life has passed.
            if (part[i].remainingLifetime / part[i].startLifetime < 1 - stop_time)
            {

                //xが正のかどうか
                if (part[i].velocity.x > 0)
                {                       //部都スピードを止みましょて
                    // Together, the six sign checks multiply each nonzero component by (1 -
                    // stop_speed); with 0.03, a speed of 10 becomes 9.7 in one frame, and zero
                    // components are left as they are.
                    part[i].velocity -= new Vector3(part[i].velocity.x * stop_speed, 0, 0);
                }

                //xは負のかがうか
                if (part[i].velocity.x < 0)
                {

                    //部都スピードを止みましょて
                    part[i].velocity -= new Vector3(part[i].velocity.x * stop_speed, 0, 0);
                }

                //yが正のかどうか
                if (part[i].velocity.y > 0)
                {

                    //一つのパーティクルのスピードを止める
                    part[i].velocity -= new Vector3(0, part[i].velocity.y * stop_speed, 0);
                }

                //yの値が負であれば
                if (part[i].velocity.y < 0)
                {

                    //部都スピードを止みましょて
                    part[i].velocity -= new Vector3(0, part[i].velocity.y * stop_speed, 0);
                }

                //　zの値が正であれば
                if (part[i].velocity.z > 0)
                {

                    //部都スピードを止みましょて
                    part[i].velocity -= new Vector3(0, 0, part[i].velocity.z * stop_speed);
                }

                //zの値が負であれば
                if (part[i].velocity.z < 0)
                {

                    //部都スピードを止みましょて
                    part[i].velocity -= new Vector3(0, 0, part[i].velocity.z * stop_speed);
                }

                //重力を加える
                part[i].velocity -= gravity;

                //もしパーティクルの残りの残り時間は０．４（40％）より
                if (part[i].remainingLifetime / part[i].startLifetime < 0.4f)
                {

                }

            }

        }

        //末内容をパーティクルに設定
        GetComponent<ParticleSystem>().SetParticles(part, num);
    }
}

/*
 * Setting SensorAlavanca runs LigaMotor, which drives the lever's hinge motor for 1.5 seconds and
 * then checks SensorEspada. If it is set, the motor body becomes dynamic, the timer and motor
 * sound start, and the hipogrifo gets up. If not, the lever motor stops, its sound plays and the
 * sensor is re-armed. A "Trigger" collider entering stops the motor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class MotorM2L10 : MonoBehaviour
{
    bool sensorAlavanca = false;
    bool sensorEspada = false;
    public HingeJoint2D hingJointAlavanca;
    public HingeJoint2D hjMotor;
    public Rigidbody2D bodyMotor;
    public AudioSource audioMotor;
    public HipogrifoM2L10 hipogrifoScript;
    private GameManager GM;

    public bool SensorAlavanca {
        set {

            // Any assignment made while the flag is false starts LigaMotor, even an assignment of
            // false. Assignments made while it is true are ignored until the failed branch clears
            // it.
            if (!sensorAlavanca) {
                sensorAlavanca = value;
                StartCoroutine(LigaMotor());
            }
        }
    }

    public bool SensorEspada {
        set {
            sensorEspada = value;
        }
    }

    private void Start() {
        GM = GameManager.instance;
        // The body stays static, and so does not move, until PlayMotor makes it dynamic.
        bodyMotor.bodyType = RigidbodyType2D.Static;
    }

    private IEnumerator LigaMotor() {
        hingJointAlavanca.useMotor = true;
        yield return new WaitForSeconds(1.5f);
        if (sensorEspada) {
            PlayMotor();
            hipogrifoScript.GetUpAnimation();
        } else {
            AudioSource audioAlavanca = hingJointAlavanca.GetComponentInChildren<AudioSource>();
            hingJointAlavanca.useMotor = false;
            audioAlavanca.Play();
            sensorAlavanca = false;
        }
    }

    private void PlayMotor() {
        GM.TimerOn();
        bodyMotor.bodyType = RigidbodyType2D.Dynamic;
        hjMotor.useMotor = true;
        audioMotor.Play();
    }

    private void StopMotor() {
        GM.TimerOff();
        bodyMotor.bodyType = RigidbodyType2D.Static;
        hjMotor.useMotor = false;
        audioMotor.Stop();
    }

    private void OnTriggerEnter2D(Collider2D coll) {
        
        if (coll.CompareTag("Trigger")) {
            StopMotor();
        }
    }

}

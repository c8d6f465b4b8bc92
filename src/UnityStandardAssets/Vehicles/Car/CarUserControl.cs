/*
 * Feeds Mobile input into a CarController for whichever client is driving, and lets the master
 * client hold an empty car in place with full handbrake. Activate and Deactivate record and
 * release the driver. Update mutes or unmutes all listed audio every frame from VInfo.PlayerIn, so
 * the mute set by those two methods lasts only until the next frame.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.Vehicles.Car
{
    [RequireComponent(typeof (CarController))]
    public class CarUserControl : MonoBehaviour
    {
        private CarController m_Car; // the car controller we want to use

        public Mobile mobile;
        public bool Active = false;
        public GameObject FirstCamera;
        public GameObject ThirdCamera;
        private GameObject myPlayer;
        private Transform myTPlayer;
        public Transform SpawnPoint;
        public List<AudioSource> AS;
        public VInfo inf;

        private bool Server;

        private void Awake()
        {
            // Read once in Awake, so a later change of master client is not picked up here.
            Server = PhotonNetwork.isMasterClient;
            mobile = Virtual.mobile;
            Active = false;
            m_Car = GetComponent<CarController>();
        }

        private void AddAS(AudioSource source)
        {
            AS.Add(source);
        }

        public void Activate(GameObject myPlayer)
        {
            foreach (AudioSource a in AS)
            {
                a.mute = false;
            }
            Active = true;
            this.myPlayer = myPlayer;
            myTPlayer = myPlayer.transform;

            NoUpdate();
        }

        public void Deactivate()
        {
            foreach (AudioSource a in AS)
            {
                a.mute = true;
            }
            Active = false;
            myPlayer.transform.position = SpawnPoint.position;
        }

        private void FixedUpdate()
        {
            // Only the driver's client, or the master client while the car is empty, sends input,
            // so one client drives the physics.
            if(mobile)
            if ((inf.MinePlayer) || ((Server) && (!inf.PlayerIn)))
            {

                // pass the input to the car!
                float v = mobile.Walk.y*10;
                float h = mobile.Walk.x;
                float handbrake = 0;
                if (Input.GetKey(KeyCode.Space))
                {
                    handbrake = 100;
                }
                if (Active)
                {
                    // Forward input scaled by 10 is passed as both accel and footbrake.
                    m_Car.Move(h, v, v, handbrake);
                }
                else
                {
                    if (Server)
                    {
                        h = 0;
                        v = 0;
                        handbrake = 100;
                        m_Car.Move(h, v, v, handbrake);
                    }
                }
            }

        }

        void Update()
        {
            
            if ((mobile == null)&&(Virtual.mobile))
            {
                mobile = Virtual.mobile;
            }
            if (inf.PlayerIn)
            {
                foreach (AudioSource a in AS)
                {
                    a.mute = false;
                }
            }
            else
            {
                foreach (AudioSource a in AS)
                {
                    a.mute = true;
                }
            }
        }

        /// <summary>
        /// While this client drives, the on-foot player is put back at SpawnPoint every three
        /// seconds, and the chain stops once inf.MinePlayer is false.
        /// </summary>
        void NoUpdate()
        {
            if (inf.MinePlayer)
            {
                myTPlayer.position = SpawnPoint.position;
                Invoke("NoUpdate",3);
            }
        }
    }
}

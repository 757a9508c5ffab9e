/*
 * Spawns creatures around the player and replaces those that die. It is a singleton set in Awake
 * and runs two timers in Update. Every 13 seconds (20 for the first) a bird may appear on a
 * 100-unit circle, and every crocCD seconds a crocodile is tried near the player if they are
 * swimming. When a mob not spawned here dies, Mobs calls MobDie, which tries once a second to find
 * ground in the configured square and spawns a new mob of the same kind from the mobInfo table.
 */
using System.Collections;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;
using UnityEngine;
using Survival.Core;

namespace Survival
{
    /// <summary>
    /// Links an AnimalKind to the prefab spawned for it; GetMobInfo looks entries up by kind.
    /// </summary>
    [System.Serializable]
    public class MobInfo
    {
        public string name;
        public AnimalKind mobType;
        public GameObject prefab;
    }

    public class MobManager : MonoBehaviour
    {
        private static MobManager instance;
        public List<MobInfo> mobInfo;
        public Material[] snake_materials;

        private float bird_timer;
        public Bird birdPrefab;
        public int birdAltitude = 20;

        public int crocCD = 20;
        private float croc_timer;

        /// <summary>
        /// Integer bounds of the respawn square; Random.Range excludes the upper x and z bounds.
        /// </summary>
        public int mobs_respawn_x0;
        public int mobs_respawn_x1;
        public int mobs_respawn_z0;
        public int mobs_respawn_z1;

        private Player player;

        public static MobManager Instance
        {
            get { return instance; }
        }

        void Awake()
        {
            instance = this;
        }
        void Start()
        {
            bird_timer = 20;
            croc_timer = crocCD;
            player = GameManager.Instance.player;
        }

        void Update()
        {
            //bird
            if (bird_timer >= 0)
            {
                bird_timer -= Time.deltaTime;
            }
            if (bird_timer < 0)
            {
                // Random.Range(0, 10) returns 0 to 9 and only 6 to 9 pass, so a bird appears on 4
                // tries in 10.
                int a = Random.Range(0, 10);
                if (a > 5)
                {
                    SpawnBird();
                }
                bird_timer = 13;
            }

            //wating time of croc
            if (croc_timer >= 0)
            {
                croc_timer -= Time.deltaTime;
            }
            if (croc_timer < 0)
            {
                croc_timer = crocCD;
                // The timer restarts whether or not the player is swimming, so a spawn is only
                // tried at those intervals.
                if (player.playerState == MoveMode.Swiming)
                {
                    SpawnCroc();
                }
            }
        }

        private void SpawnBird()
        {
            Bird bird = Instantiate(birdPrefab, Vector3.zero, Quaternion.Euler(Vector3.zero));
            // Placed 100 units from the player at birdAltitude and aimed at the player's position
            // at that same height, so it flies level toward them.
            bird.transform.position = SpawnOnCirclePosition(100, birdAltitude);
            Vector3 to = GameManager.Instance.player.transform.position;
            to.y = birdAltitude;
            bird.transform.LookAt(to);
        }

        private void SpawnCroc()
        {
            RaycastHit hit;
            // Starts 7 units from the player at height 20 and casts only 6 units down, so only
            // water surfaces between heights 14 and 20 can receive a crocodile.
            Vector3 from = SpawnOnCirclePosition(7, 20);
            if (Physics.Raycast(from, Vector3.down, out hit, 6))
            {
                if (hit.collider.tag == "water")
                {
                    Vector3 to = hit.point;
                    to.y += 2;
                    Crocodile croc = Instantiate(GetMobInfo(AnimalKind.Сrocodile).prefab, to, Quaternion.Euler(Vector3.zero)).GetComponent<Crocodile>();
                    croc.transform.position = to;
                    croc_timer = crocCD;
                    // Marking it as spawned stops its death from queuing a respawn through MobDie.
                    croc.spawned = true;
                }
            }
        }

        private Vector3 SpawnOnCirclePosition(int radius, int alt)
        {
            // Angle in radians, almost a full turn. x uses sine and z uses cosine around the
            // player's x and z; for example, radius 100 at angle 0 gives the player's x and the
            // player's z plus 100.
            float alfa = Random.Range(0f, 6.28f);
            Vector2 centre = new Vector2(GameManager.Instance.player.transform.position.x, GameManager.Instance.player.transform.position.z);
            return new Vector3(radius * (float)System.Math.Sin(alfa) + centre.x, alt, radius * (float)System.Math.Cos(alfa) + centre.y);
        }

        //--------------------------square----------------------------------
        public void MobDie(AnimalKind mobType)
        {
            StartCoroutine(ISpawnCaster(mobType));
        }

        IEnumerator ISpawnCaster(AnimalKind mobType)
        {
            bool result = false;
            // The ray ignores only layer 12.
            LayerMask layer = ~(1 << 12);
            RaycastHit hit;
            // Retries once a second with no limit until a ray from height 30, reaching 40 units
            // down, hits an object tagged Ground. The mob appears 2 units above the hit, and the
            // loop still waits one second before ending.
            while (!result)
            {
                if (Physics.Raycast(SpawnInSquarePosition(), Vector3.down, out hit, 40, layer))
                {
                    if (hit.collider.gameObject.tag == "Ground")
                    {
                        result = true;
                        Vector3 spawnPos = hit.point;
                        spawnPos.y += 2;
                        SpawnMob(mobType, spawnPos);
                    }
                }
                yield return new WaitForSeconds(1);
            }
        }

        private void SpawnMob(AnimalKind mobType, Vector3 position)
        {
            Instantiate(GetMobInfo(mobType).prefab, position, Quaternion.Euler(Vector3.zero));
        }

        private Vector3 SpawnInSquarePosition()
        {

            int x = Random.Range(mobs_respawn_x0, mobs_respawn_x1);
            int y = 30;
            int z = Random.Range(mobs_respawn_z0, mobs_respawn_z1);

            return new Vector3(x, y, z);
        }

        /// <summary>
        /// Linear search that returns the first entry of the given kind, or null when none matches.
        /// </summary>
        public MobInfo GetMobInfo(AnimalKind mobType)
        {
            for (int a = 0; a < mobInfo.Count; a++)
            {
                if (mobType == mobInfo[a].mobType)
                {
                    return mobInfo[a];
                }
            }
            return null;
        }
    }
}

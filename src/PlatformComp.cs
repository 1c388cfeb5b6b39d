    /*
     * Resets a road platform each time it is switched on or off. Start hides platforms flagged
     * available. Enabling reactivates every child under the item and object holders and hides one
     * of the first two group objects at random.
     */
    using System;
    using UnityEngine;
    public class PlatformComp : MonoBehaviour
    {
        public Transform[] itemPos;
        public Transform[] candyPos;
        public RoadType type;
        public bool isAvalable = true;
        public bool isTutorialPlatform = false;
        public bool isStartPlatform = false;
        public bool isCrossPlatform = false;
        public bool isConnectPlatform = false;
        [HideInInspector]
        public float rate = 10f;
        public Transform objectHolder;
        public Transform itemHolder;
        public GameObject[] groupAction;


        void Awake()
        {
            // Holders are found by child name. If no child has that name, the field stays null and
            // the enable and disable loops skip it.
            itemHolder = transform.FindChild("ItemsHolder");
            objectHolder = transform.FindChild("ObjectHolder");
        }

        void Start()
        {
            itemHolder = transform.FindChild("ItemsHolder");
            objectHolder = transform.FindChild("ObjectHolder");
            // A platform still flagged available starts hidden, so it shows only after something
            // enables it.
            if (isAvalable == true)
            {
                gameObject.SetActive(false);
            }
        }

        void OnEnable()
        {
            if (itemHolder)
                foreach (Transform item in itemHolder)
                {
                    item.gameObject.SetActive(true);
                }
            if (objectHolder)
                foreach (Transform item in objectHolder)
                {
                    item.gameObject.SetActive(true);
                    // Only the object holder's children also get their own children reactivated,
                    // and only one level deep.
                    foreach (Transform childTransform in item)
                        childTransform.gameObject.SetActive(true);
                }
            SetGroupAction();
        }
        void SetGroupAction()
        {
            if (groupAction.Length <= 0)
                return;
            // Integer Range returns 0 to 99, so values 50 to 99 choose the second entry, which is
            // about an even split; a roll of 73, for example, hides groupAction[1].
            var randomNum = UnityEngine.Random.Range(0, 100);
            var targetGroup = groupAction[0];
            if (randomNum >= 50)
                targetGroup = groupAction[1];
            targetGroup.SetActive(false);
        }


        void OnDisable()
        {
            // Tutorial platforms keep their flag when disabled; all other platforms become
            // available again.
            if (isTutorialPlatform != true)
            {
                isAvalable = true;
            }
            if (itemHolder)
                foreach (Transform item in itemHolder)
                {
                    item.gameObject.SetActive(true);
                }
            if (objectHolder)
                foreach (Transform item in objectHolder)
                {
                    item.gameObject.SetActive(true);
                }
        }

    }

/*
 * Generates and scrolls a 2D cave as a chain of linked sections, each with a slope angle, a floor
 * length and a ceiling height, and draws its floor and ceiling with two line renderers.
 * MoveForward walks a position along the chain, adds up distance and height, and returns the world
 * motion other objects apply to follow the cave. When too little cave is left ahead, the oldest
 * section is dropped and a new one appended, which may be marked to carry a discovery that is
 * spawned on the next redraw. One instance is kept as a scene singleton.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CaveController : MonoBehaviour
{
    /// <summary>
    /// A node in a doubly linked chain; the angle is in degrees about the z axis, and negative
    /// values slope the floor downward to the right.
    /// </summary>
    [System.Serializable]
    public class Section
    {
        public float Angle { get; }
        public float Length { get; }
        public float Height { get; }
        public Section Next { get; private set; }
        public Section Previous { get; private set; }
        public bool MustReceiveDiscovery { get; private set; }
        public bool HasDiscovery { get; private set; }

        /// <summary>
        /// Placement takes two successful calls: the first only marks the section as needing a
        /// discovery, the second records it as placed, and later calls return false.
        /// </summary>
        public bool PlaceDiscovery()
        {
            if (HasDiscovery)
                return false;

            if (!MustReceiveDiscovery)
            {
                MustReceiveDiscovery = true;
            }
            else
            {
                HasDiscovery = true;
            }

            return true;
        }

        public Section(float angle, float length, float height)
        {
            Angle = angle;
            Length = length;
            Height = height;
            Previous = null;
            Next = null;
            MustReceiveDiscovery = false;
            HasDiscovery = false;
        }

        /// <summary>
        /// Appends this section after lastSection, and fails without linking if lastSection is null
        /// or already has a Next, or if this section already has a Previous.
        /// </summary>
        public bool LinkTo(Section lastSection)
        {
            if (lastSection == null || lastSection.Next != null)
                return false;

            if (Previous != null)
                return false;
            Previous = lastSection;
            lastSection.Next = this;
            return true;
        }

        /// <summary>
        /// Succeeds only on a head section (no Previous) that has a successor, clearing the
        /// successor's back link so it becomes the new head; this section's Next is left as it was.
        /// </summary>
        public bool Unlink()
        {
            if (Previous != null)
                return false;
            if (Next == null)
                return false;
            Next.Previous = Previous;
            return true;
        }
    }

    private static CaveController s_Instance;

    [Header("References")]
    [SerializeField] private LineRenderer m_FloorLine;
    [SerializeField] private LineRenderer m_CeilLine;

    [Header("Params")]
    [Range(1, 100)]
    [SerializeField] private float m_StartDistanceOfPlayer;
    [Range(10, 200)]
    [SerializeField] private int m_MaxSectionCount;
    [Range(1, 100)]
    [SerializeField] private float m_MinSectionLength;
    [Range(1, 100)]
    [SerializeField] private float m_MaxSectionLength;
    [Range(1, 20)]
    [SerializeField] private float m_MinSectionHeight;
    [Range(1, 20)]
    [SerializeField] private float m_MaxSectionHeight;
    [Range(1, 89)]
    [SerializeField] private float m_MaxDeltaAngle;
    [Range(0, 20)]
    [SerializeField] private float m_MaxDeltaHeight;
    [SerializeField] private DiscoveryController[] m_DiscoveryPrefabs;
    [SerializeField] private float m_ChanceToDiscoverySpawn;

    /// <summary>
    /// Both renderers, so they can be hidden and shown together around a redraw.
    /// </summary>
    private LineRenderer[] m_Lines;

    private int m_SectionCount;
    private Section m_FirstSection;
    private Section m_LastSection;

    /// <summary>
    /// The position along the chain: the section being walked and the distance already covered
    /// inside it, from 0 to its Length.
    /// </summary>
    private Section m_CurrentSection;
    private float m_CurrentSectionDistance;

    /// <summary>
    /// Distance from the current position to the end of the last section; walking lowers it and
    /// appending raises it.
    /// </summary>
    private float m_RemainingKnownDistance;

    public static CaveController Instance => s_Instance;

    public float TraveledDistance { get; private set; }
    public float TraveledHeight { get; private set; }
    public float CurrentSlopeAngle => m_CurrentSection != null ? Mathf.Abs(m_CurrentSection.Angle) : 0;

    public bool MoveForward(float distance, out Vector3 caveMotion)
    {
        caveMotion = Vector3.zero;

        if (m_CurrentSection == null)
            return false;

        bool changeSomething = false;

        // Consumes the distance section by section: a step that would pass the end of the current
        // section is cut there and the rest carried into the next one. At the end of the last
        // section the leftover distance is dropped.
        while (distance > 0)
        {
            if (m_CurrentSectionDistance + distance <= m_CurrentSection.Length)
            {
                TraveledDistance += distance;
                // Downward angles are negative, so the sine is negative and TraveledHeight grows:
                // 2 units at -30° add 1.
                TraveledHeight -= Mathf.Sin(m_CurrentSection.Angle * Mathf.Deg2Rad) * distance;
                m_RemainingKnownDistance -= distance;
                m_CurrentSectionDistance += distance;
                // The motion points against the direction of travel, so objects moved by it slide
                // back as the position advances.
                caveMotion += Quaternion.AngleAxis(m_CurrentSection.Angle, Vector3.forward) * Vector3.left * distance;
                distance = 0;
                changeSomething = true;
                break;
            }
            else
            {
                float realDistance = m_CurrentSection.Length - m_CurrentSectionDistance;
                TraveledDistance += realDistance;
                TraveledHeight -= Mathf.Sin(m_CurrentSection.Angle * Mathf.Deg2Rad) * realDistance;
                m_RemainingKnownDistance -= realDistance;
                distance -= realDistance;
                m_CurrentSectionDistance = m_CurrentSection.Length;
                caveMotion += Quaternion.AngleAxis(m_CurrentSection.Angle, Vector3.forward) * Vector3.left * realDistance;
                changeSomething = true;
                if (m_CurrentSection.Next == null)
                    break;
                m_CurrentSection = m_CurrentSection.Next;
                m_CurrentSectionDistance = 0;
            }
        }

        if (changeSomething)
        {
            // With less than twice the start distance known ahead, the head is unlinked and
            // dropped and UpdateSections appends back up to the maximum count; if the head can't
            // be unlinked, only the lines are redrawn.
            if (m_RemainingKnownDistance < 2 * m_StartDistanceOfPlayer)
            {
                if (m_FirstSection.Unlink())
                {
                    m_FirstSection = m_FirstSection.Next;
                    m_SectionCount--;
                    UpdateSections();
                }
                else
                {
                    UpdateLines();
                }
            }
            else
            {
                UpdateLines();
            }
        }

        return changeSomething;
    }

    /// <summary>
    /// Fills the chain up to m_MaxSectionCount. On the first call (count 0) it builds a flat head
    /// section long enough that the position starts m_StartDistanceOfPlayer into it with at least
    /// m_MinSectionLength still ahead, and it resets the travel totals.
    /// </summary>
    private void UpdateSections()
    {
        bool isFirstSection = false;

        if (m_SectionCount == 0)
        {
            isFirstSection = true;

            m_SectionCount++;
            m_FirstSection = new Section(0,
                                         Random.Range(m_StartDistanceOfPlayer + m_MinSectionLength, m_StartDistanceOfPlayer + (m_MinSectionLength + m_MaxSectionLength) * 0.5f),
                                         (m_MinSectionHeight + m_MaxSectionHeight) * 0.5f);
            m_LastSection = m_FirstSection;

            m_RemainingKnownDistance = m_FirstSection.Length - m_StartDistanceOfPlayer;

            TraveledDistance = 0;
            TraveledHeight = 0;
        }

        while (m_SectionCount < m_MaxSectionCount)
        {
            float newAngle = m_LastSection.Angle;
            // With m_MaxDeltaAngle 10, a last angle of -5 is pushed steeper to between -15 and
            // -25, except for the final two sections of a fill. A one-section refill starts at
            // count max-1, so it always turns randomly either way, as do slopes already steeper
            // than -20.
            if (newAngle > -(m_MaxDeltaAngle * 2))
            {
                if (m_SectionCount < m_MaxSectionCount - 2)
                {
                    newAngle += Random.Range(-m_MaxDeltaAngle, -m_MaxDeltaAngle * 2);
                }
                else
                {
                    newAngle += Random.Range(-m_MaxDeltaAngle, m_MaxDeltaAngle);
                }
            }
            else
            {
                newAngle += Random.Range(-m_MaxDeltaAngle, m_MaxDeltaAngle);
            }
            // Clamping to -89..0 keeps the floor from ever rising or going vertical.
            newAngle = Mathf.Clamp(newAngle, -89, 0);
            float newHeight = Mathf.Clamp(m_LastSection.Height + Random.Range(-m_MaxDeltaHeight, m_MaxDeltaHeight), m_MinSectionHeight, m_MaxSectionHeight);
            float newLength = Random.Range(m_MinSectionLength, m_MaxSectionLength);

            Section section = new Section(newAngle, newLength, newHeight);
            section.LinkTo(m_LastSection);
            m_LastSection = section;

            m_RemainingKnownDistance += newLength;

            m_SectionCount++;

            // The chance is rolled only on refills, never during the first fill, and only marks
            // the section; UpdateLines makes the second PlaceDiscovery call that spawns it.
            if (!isFirstSection && m_SectionCount == m_MaxSectionCount)
            {
                if (Random.value < m_ChanceToDiscoverySpawn)
                {
                    section.PlaceDiscovery();
                }
            }
        }

        // Set only on the first call; after that MoveForward owns the position.
        if (m_CurrentSection == null)
        {
            m_CurrentSection = m_FirstSection;
            m_CurrentSectionDistance = m_StartDistanceOfPlayer;
        }
        UpdateLines();
    }

    /// <summary>
    /// Rebuilds both lines from the head of the chain and spawns each discovery marked since the
    /// last redraw.
    /// </summary>
    private void UpdateLines()
    {
        foreach (var line in m_Lines)
        {
            line.gameObject.SetActive(false);
        }

        if (m_CurrentSection == null)
            return;

        // Sums the vectors from the current position back to the head's start; starting the lines
        // there puts the current position at the world origin.
        Vector3 origin = Vector3.zero;
        origin += Quaternion.AngleAxis(m_CurrentSection.Angle, Vector3.forward) * Vector3.left * m_CurrentSectionDistance;
        for (Section s = m_CurrentSection.Previous; s != null; s = s.Previous)
        {
            origin += Quaternion.AngleAxis(s.Angle, Vector3.forward) * Vector3.left * s.Length;
        }

        var floorLinePositions = new List<Vector3>();
        var ceilLinePositions = new List<Vector3>();
        floorLinePositions.Add(origin);
        // The ceiling starts one head height above the floor, measured perpendicular to the head's
        // slope.
        ceilLinePositions.Add(origin + Quaternion.AngleAxis(m_FirstSection.Angle, Vector3.forward) * Vector3.up * m_FirstSection.Height);
        for (Section s = m_FirstSection; s != null; s = s.Next)
        {
            Quaternion rotation = Quaternion.AngleAxis(s.Angle, Vector3.forward);

            var floorBegin = floorLinePositions[floorLinePositions.Count - 1];
            var floorEnd = floorBegin + rotation * Vector3.right * s.Length;
            var ceilEnd = floorEnd + rotation * Vector3.up * s.Height;

            floorLinePositions.Add(floorEnd);
            ceilLinePositions.Add(ceilEnd);

            // Skips the head, and spawns only for a section that carries a mark from its first
            // PlaceDiscovery call; the second call here records it as placed, so it spawns once.
            if (s.Previous != null && s.MustReceiveDiscovery)
            {
                if (!s.HasDiscovery && m_DiscoveryPrefabs.Length > 0)
                {
                    if (s.PlaceDiscovery())
                    {
                        var prefab = m_DiscoveryPrefabs[Random.Range(0, m_DiscoveryPrefabs.Length)];

                        // Weighted pick: with chances 0.2, 0.5 and 0.3 and a draw of 0.6,
                        // subtracting gives 0.4 then -0.1, so the second prefab wins. If no
                        // subtraction goes below zero, the random index picked above is kept.
                        float chanceDelta = Random.Range(0, m_DiscoveryPrefabs.Sum(d => d.ChanceToSpawn));
                        foreach (var d in m_DiscoveryPrefabs)
                        {
                            chanceDelta -= d.ChanceToSpawn;
                            if (chanceDelta < 0)
                            {
                                prefab = d;
                                break;
                            }
                        }

                        Debug.Log("Spwaning a new Discovery " + prefab.name);
                        // Spawns at a random point along the section's floor, lifted along the
                        // slope's normal by the prefab's FloorDistance.
                        var newPosition = Vector3.Lerp(floorBegin, floorEnd, Random.value);
                        newPosition += rotation * Vector3.up * prefab.FloorDistance;
                        Instantiate(prefab.gameObject, newPosition, Quaternion.identity);
                    }
                }
            }
        }

        m_FloorLine.positionCount = floorLinePositions.Count;
        m_FloorLine.SetPositions(floorLinePositions.ToArray());
        m_CeilLine.positionCount = ceilLinePositions.Count;
        m_CeilLine.SetPositions(ceilLinePositions.ToArray());

        foreach (var line in m_Lines)
        {
            line.gameObject.SetActive(true);
        }
    }

    private void Awake()
    {
        // A second instance disables itself and leaves the first one registered.
        if (s_Instance != null)
        {
            gameObject.SetActive(false);
            Debug.LogError("More than one instance of CaveController in the scene : " + s_Instance.name + " & " + name);
            return;
        }

        s_Instance = this;

        m_Lines = new LineRenderer[] {
            m_FloorLine,
            m_CeilLine
        };

        m_FirstSection = null;
        m_LastSection = null;
        m_CurrentSection = null;
        m_CurrentSectionDistance = 0;
        m_SectionCount = 0;
        TraveledDistance = 0;
        TraveledHeight = 0;
        UpdateSections();
    }

    private void OnDestroy()
    {
        if (this == s_Instance)
        {
            s_Instance = null;
        }
    }
}

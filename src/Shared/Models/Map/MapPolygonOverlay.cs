/*
 * Supplies fixed map outlines as lists of Maui.GoogleMaps Position values, each a latitude and
 * longitude in decimal degrees, with one parameterless static method per named area. Nothing is
 * shared between the methods and they keep no state, so they can be called in any order. Each call
 * builds and returns a new List, so a caller may add, remove or reorder points without changing
 * what later calls return. The order of points in a list is the order in which the outline's
 * corners are joined. Many lists run along one side of a narrow band and come back along the
 * other. Several lists start or end within a metre of a corner in another list, so neighbouring
 * outlines meet.
 */
using Maui.GoogleMaps;

namespace CalraRa.Shared.Models.Map {
    /// <summary>
    /// The class has no fields, so there is nothing to create or reset. Each method returns only
    /// the literal points written in its body. The lists before ClaremorrisBluePoly1 use six
    /// decimals: one unit in the sixth place is about 0.11 m of latitude and about 0.07 m of
    /// longitude near latitude 53.8. The Claremorris and Ballinrobe lists carry up to seventeen
    /// significant digits, which a double stores to far below a millimetre.
    /// </summary>
    public static class MapPolygonOverlay {
        /// <summary>
        /// Ten corners run north-west from (53.798710, -9.525401) to about latitude 53.7994 and
        /// come back along a close parallel path. The last point, (53.798720, -9.525396), lies
        /// about 1.1 m north of the first, and the list does not repeat its first corner.
        /// </summary>
        public static List<Position> ChurchStreetPink() {
            return new List<Position>
            {
                new Position(53.798710, -9.525401),
                new Position(53.799363, -9.526598),
                new Position(53.799385, -9.526608),
                new Position(53.799404, -9.526576),
                new Position(53.799389, -9.526523),
                new Position(53.798818, -9.525471),
                new Position(53.798907, -9.525246),
                new Position(53.799097, -9.524967),
                new Position(53.799053, -9.524870),
                new Position(53.798720, -9.525396),
            };
        }

        /// <summary>
        /// Thirteen corners; the first and last lie about 0.5 m apart. The first corner is within
        /// about 0.9 m of ChurchStreetPink's (53.799097, -9.524967). The corner (53.799032,
        /// -9.524414) is within about 0.3 m of ShopStreetPink's first point. Moving one of these
        /// shared corners in only one list opens a gap between the two outlines or makes them
        /// overlap.
        /// </summary>
        public static List<Position> OctagoneStreetPink() {
            return new List<Position>
            {
                new Position(53.799102, -9.524956),
                new Position(53.799171, -9.525025),
                new Position(53.799289, -9.525058),
                new Position(53.799377, -9.525015),
                new Position(53.799415, -9.524897),
                new Position(53.799428, -9.524655),
                new Position(53.799412, -9.524548),
                new Position(53.799390, -9.524441),
                new Position(53.799314, -9.524462),
                new Position(53.799086, -9.524339),
                new Position(53.799032, -9.524414),
                new Position(53.799048, -9.524870),
                new Position(53.799098, -9.524950),
            };
        }

        /// <summary>
        /// A four-corner strip. Its long side runs from (53.799431, -9.524537) to (53.801231,
        /// -9.522304). That is 0.0018° of latitude (about 200 m) and 0.002233° of longitude (about
        /// 147 m), so roughly 248 m long. The closing edge from the last corner back to the first
        /// spans 0.000044° by 0.000119°, about 9 m.
        /// </summary>
        public static List<Position> JamesStreetPink() {
            return new List<Position>
            {
                new Position(53.799431, -9.524537),
                new Position(53.801231, -9.522304),
                new Position(53.801186, -9.522154),
                new Position(53.799387, -9.524418),
            };
        }

        /// <summary>
        /// Fourteen corners that rise to about latitude 53.80177 and fold back on a nearby path.
        /// Paired points such as (53.801230, -9.522445) and (53.801220, -9.522477) lie only about
        /// 2.4 m apart. An edit on one side usually needs a matching edit to its partner, or the
        /// two edges can cross.
        /// </summary>
        public static List<Position> StMarysCresPink() {
            return new List<Position>
            {
                new Position(53.801173, -9.522335),
                new Position(53.801230, -9.522445),
                new Position(53.801242, -9.522442),
                new Position(53.801383, -9.522659),
                new Position(53.801421, -9.522560),
                new Position(53.801575, -9.522708),
                new Position(53.801743, -9.522195),
                new Position(53.801768, -9.522246),
                new Position(53.801505, -9.523035),
                new Position(53.801493, -9.522949),
                new Position(53.801466, -9.522901),
                new Position(53.801220, -9.522477),
                new Position(53.801222, -9.522458),
                new Position(53.801163, -9.522356),
            };
        }

        /// <summary>
        /// Eleven corners running south-east from the corner shared with OctagoneStreetPink. The
        /// turning point (53.798227, -9.523091) is within about 0.4 m of HighStBlue's first point
        /// (53.798224, -9.523087), so HighStBlue carries on from this end.
        /// </summary>
        public static List<Position> ShopStreetPink() {
            return new List<Position>
            {
                new Position(53.799031, -9.524416),
                new Position(53.798537, -9.523381),
                new Position(53.798458, -9.523215),
                new Position(53.798426, -9.523225),
                new Position(53.798344, -9.523204),
                new Position(53.798227, -9.523091),
                new Position(53.798227, -9.523022),
                new Position(53.798391, -9.522904),
                new Position(53.798572, -9.523199),
                new Position(53.798588, -9.523290),
                new Position(53.799079, -9.524325),
            };
        }

        /// <summary>
        /// Ten corners from about latitude 53.7985 north-east to 53.8004 and back. The far end,
        /// (53.800371, -9.521466) and (53.800422, -9.521568), lies within about 2 m of
        /// CastlebarRoadPink's (53.800365, -9.521488) and (53.800429, -9.521595), so the two bands
        /// meet there.
        /// </summary>
        public static List<Position> BridgeStreetPink() {
            return new List<Position>
            {
                new Position(53.798458,-9.523000),
                new Position(53.798677,-9.522850),
                new Position(53.800337,-9.521541),
                new Position(53.800371,-9.521466),
                new Position(53.800422,-9.521568),
                new Position(53.800298,-9.521697),
                new Position(53.798722,-9.522956),
                new Position(53.798674,-9.523004),
                new Position(53.798598,-9.523100),
                new Position(53.798579,-9.523186)
            };
        }

        /// <summary>
        /// Ten corners. At the start the band is narrow: the first point (53.800914, -9.522526) and
        /// last point (53.800873, -9.522570) differ by 0.000041° and 0.000044°, about 5.4 m. The
        /// eastern turn near (53.799510, -9.518476) lies close to the start of NorthMallPink and to
        /// the turn of MillStreetFairgreenPink.
        /// </summary>
        public static List<Position> SouthMallPink() {
            return new List<Position>
            {
                new Position(53.800914,-9.522526),
                new Position(53.800455,-9.521512),
                new Position(53.799365,-9.519104),
                new Position(53.799368,-9.518895),
                new Position(53.799510,-9.518476),
                new Position(53.799482,-9.518417),
                new Position(53.799330,-9.518863),
                new Position(53.799323,-9.519104),
                new Position(53.799381,-9.519303),
                new Position(53.800873,-9.522570)
            };
        }

        /// <summary>
        /// Fourteen corners. The outward leg reaches (53.799485, -9.518425) and the return leg has
        /// fewer points, so points are not matched in pairs across the band. When a corner is
        /// added, it has to go into the leg it belongs to, or the outline will cut across itself.
        /// </summary>
        public static List<Position> MillStreetFairgreenPink() {
            return new List<Position>
            {
                new Position(53.798310,-9.522957),
                new Position(53.798297,-9.522780),
                new Position(53.798725,-9.520281),
                new Position(53.798801,-9.519648),
                new Position(53.799114,-9.517851),
                new Position(53.799203,-9.517916),
                new Position(53.799339,-9.518125),
                new Position(53.799485,-9.518425),
                new Position(53.799463,-9.518484),
                new Position(53.799197,-9.517996),
                new Position(53.798918,-9.519584),
                new Position(53.798645,-9.521252),
                new Position(53.798389,-9.522717),
                new Position(53.798389,-9.522878)
            };
        }

        /// <summary>
        /// A four-corner strip about 45 m long: from (53.798948, -9.519392) to (53.799335,
        /// -9.519177) is 0.000387° north (43 m) and 0.000215° east (14 m). At the far end it is
        /// about 4.8 m wide. The corner (53.799322, -9.519108) is within about 0.3 m of
        /// SouthMallPink's (53.799323, -9.519104).
        /// </summary>
        public static List<Position> FairgreenUpperPink() {
            return new List<Position>
            {
                new Position(53.798948,-9.519392),
                new Position(53.799335,-9.519177),
                new Position(53.799322,-9.519108),
                new Position(53.798964,-9.519312)
            };
        }

        /// <summary>
        /// Eight corners, four out and four back. The start (53.799474, -9.518405) lies within
        /// about 1.8 m of MillStreetFairgreenPink's (53.799485, -9.518425). The far corner
        /// (53.801151, -9.522217) is within about 0.2 m of NewPortRoadBlue's (53.801152,
        /// -9.522215).
        /// </summary>
        public static List<Position> NorthMallPink() {
            return new List<Position>
            {
                new Position(53.799474,-9.518405),
                new Position(53.800524,-9.520769),
                new Position(53.800577,-9.520855),
                new Position(53.801151,-9.522217),
                new Position(53.801097,-9.522292),
                new Position(53.800555,-9.520978),
                new Position(53.800501,-9.520839),
                new Position(53.799456,-9.518462)
            };
        }

        /// <summary>
        /// A four-corner strip from (53.800429, -9.521595) to (53.801183, -9.518430). That is
        /// 0.000754° of latitude (84 m) and 0.003165° of longitude (209 m), about 225 m in all. Its
        /// eastern pair of corners brackets the first points of DistelleryRoadBlue and
        /// CastlebarRoadBlue.
        /// </summary>
        public static List<Position> CastlebarRoadPink() {
            return new List<Position>
            {
                new Position(53.800429,-9.521595),
                new Position(53.801183,-9.518430),
                new Position(53.801094,-9.518376),
                new Position(53.800365,-9.521488)
            };
        }

        /// <summary>
        /// Nine corners. The first point is within about 0.8 m of OzanamPlaceBlue's (53.802479,
        /// -9.520676). The pair (53.801181, -9.522328) and (53.801152, -9.522215) touches the far
        /// end of NorthMallPink, so this band links those two outlines.
        /// </summary>
        public static List<Position> NewPortRoadBlue() {
            return new List<Position>
            {
                new Position(53.802476, -9.520687),
                new Position(53.802283, -9.520896),
                new Position(53.801649, -9.521755),
                new Position(53.801181, -9.522328),
                new Position(53.801152, -9.522215),
                new Position(53.801589, -9.521690),
                new Position(53.802119, -9.520965),
                new Position(53.802341, -9.520680),
                new Position(53.802464, -9.520573)
            };
        }

        /// <summary>
        /// Twenty corners, ten westward and ten back. The start lies beside NewPortRoadBlue's
        /// points near (53.80161, -9.52176). The western end pair, (53.801720, -9.527349) and
        /// (53.801755, -9.527370), is about 4.1 m apart and closes the band there.
        /// </summary>
        public static List<Position> NewRoadBlue() {
            return new List<Position>
            {
                new Position(53.801612, -9.521812),
                new Position(53.801701, -9.521989),
                new Position(53.801736, -9.522193),
                new Position(53.801869, -9.522520),
                new Position(53.802103, -9.523073),
                new Position(53.802224, -9.523524),
                new Position(53.802284, -9.523927),
                new Position(53.802281, -9.524302),
                new Position(53.802144, -9.525192),
                new Position(53.801720, -9.527349),
                new Position(53.801755, -9.527370),
                new Position(53.802043, -9.525970),
                new Position(53.802293, -9.524567),
                new Position(53.802334, -9.524015),
                new Position(53.802239, -9.523372),
                new Position(53.802103, -9.522953),
                new Position(53.801780, -9.522186),
                new Position(53.801764, -9.522073),
                new Position(53.801770, -9.522009),
                new Position(53.801650, -9.521768)
            };
        }

        /// <summary>
        /// A four-corner strip about 83 m long: from (53.802520, -9.520666) to (53.802406,
        /// -9.519421) is 0.001245° of longitude, or 82 m at this latitude. The eastern end, from
        /// (53.802406, -9.519421) to (53.802362, -9.519432), is about 5 m wide.
        /// </summary>
        public static List<Position> OzanamPlaceBlue() {
             return new List<Position>
             {
                new Position(53.802520, -9.520666),
                new Position(53.802406, -9.519421),
                new Position(53.802362, -9.519432),
                new Position(53.802479, -9.520676)
             };
        }

        /// <summary>
        /// A four-corner strip about 45 m long, from (53.802131, -9.525204) to (53.801763,
        /// -9.524904). Its southern end is about 5 m wide, and the closing edge spans the northern
        /// end.
        /// </summary>
        public static List<Position> StMarysCresBlue() {
            return new List<Position>
            {
                new Position(53.802131, -9.525204),
                new Position(53.801763, -9.524904),
                new Position(53.801744, -9.524974),
                new Position(53.802124, -9.525269)
            };
        }

        /// <summary>
        /// Sixteen corners tracing a curve, eight out and eight back, so the nth point from the
        /// start faces the nth point from the end. The turn pair (53.800768, -9.525762) and
        /// (53.800781, -9.525827) is about 4.5 m apart. The first point sits about 3 m from
        /// StMarysCresPink's (53.801505, -9.523035).
        /// </summary>
        public static List<Position> StMarysCresRoundBlue() {
            return new List<Position>
            {
                new Position(53.801497, -9.523080),
                new Position(53.801706, -9.523445),
                new Position(53.801782, -9.523810),
                new Position(53.801789, -9.524507),
                new Position(53.801706, -9.524925),
                new Position(53.801484, -9.525312),
                new Position(53.801155, -9.525623),
                new Position(53.800768, -9.525762),
                new Position(53.800781, -9.525827),
                new Position(53.801174, -9.525709),
                new Position(53.801459, -9.525440),
                new Position(53.801725, -9.525022),
                new Position(53.801852, -9.524464),
                new Position(53.801852, -9.523831),
                new Position(53.801713, -9.523316),
                new Position(53.801541, -9.523016)
            };
        }

        /// <summary>
        /// Seven corners: out east to (53.801306, -9.517531) and back in fewer points. The closing
        /// edge from (53.801293, -9.517797) to the first point spans 0.000553° of longitude and
        /// 0.00012° of latitude, about 39 m. That edge forms one side of the strip.
        /// </summary>
        public static List<Position> CastlebarRoadBlue() {
            return new List<Position>
            {
                new Position(53.801173, -9.518350),
                new Position(53.801114, -9.518304),
                new Position(53.801195, -9.517912),
                new Position(53.801236, -9.517733),
                new Position(53.801306, -9.517531),
                new Position(53.801355, -9.517601),
                new Position(53.801293, -9.517797)
            };
        }

        /// <summary>
        /// Builds its list with named locals and separate Add calls rather than an initializer. The
        /// result is the same kind of fresh fourteen-point list as the other methods return.
        /// </summary>
        public static List<Position> DistelleryRoadBlue() {
            List<Position> positions = new List<Position>();

            // The letters only fix the order in which the Add calls below append the points.
            Position a = new Position(53.801161, -9.518425);
            Position b = new Position(53.800304, -9.517660);
            Position c = new Position(53.799585, -9.517003);
            Position d = new Position(53.799503, -9.516995);
            Position e = new Position(53.799435, -9.517008);
            Position f = new Position(53.799235, -9.517135);
            Position g = new Position(53.799215, -9.517153);
            Position h = new Position(53.799196, -9.517092);
            Position i = new Position(53.799378, -9.516958);
            Position j = new Position(53.799424, -9.516933);
            Position k = new Position(53.799581, -9.516933);
            Position l = new Position(53.799618, -9.516952);
            Position m = new Position(53.800327, -9.517609);
            Position n = new Position(53.801176, -9.518350);

            // Adding in letter order makes a to g the leg running south from (53.801161,
            // -9.518425) and h to n the leg running back north. Adding the same locals in another
            // order still compiles but joins different corners, and the sides can then cross.
            positions.Add(a);
            positions.Add(b);
            positions.Add(c);
            positions.Add(d);
            positions.Add(e);
            positions.Add(f);
            positions.Add(g);
            positions.Add(h);
            positions.Add(i);
            positions.Add(j);
            positions.Add(k);
            positions.Add(l);
            positions.Add(m);
            positions.Add(n);

            // The last point, n, is within about 0.3 m of CastlebarRoadBlue's first point
            // (53.801173, -9.518350), so the two outlines meet there.
            return positions;
        }

        /// <summary>
        /// Ten corners built the same way as DistelleryRoadBlue. The first point is about 2 m from
        /// that list's point j, at (53.799424, -9.516933).
        /// </summary>
        public static List<Position> MillRoadBlue() {
            List<Position> positions = new List<Position>();

            // Points a to e step east from about longitude -9.5169 to -9.5150; f to j come back
            // along a line a couple of metres to the south.
            Position a = new Position(53.799438, -9.516913);
            Position b = new Position(53.799634, -9.515937);
            Position c = new Position(53.799682, -9.515470);
            Position d = new Position(53.799717, -9.515239);
            Position e = new Position(53.799812, -9.514966);
            Position f = new Position(53.799796, -9.514950);
            Position g = new Position(53.799694, -9.515196);
            Position h = new Position(53.799647, -9.515427);
            Position i = new Position(53.799606, -9.515899);
            Position j = new Position(53.799384, -9.516935);

            // The Add order is the corner order. The edge from j back to a spans 0.000054° of
            // latitude and 0.000022° of longitude, about 6 m across the western end.
            positions.Add(a);
            positions.Add(b);
            positions.Add(c);
            positions.Add(d);
            positions.Add(e);
            positions.Add(f);
            positions.Add(g);
            positions.Add(h);
            positions.Add(i);
            positions.Add(j);

            return positions;
        }

        /// <summary>
        /// Sixteen corners running south from within about 0.4 m of ShopStreetPink's southern turn
        /// to about (53.796917, -9.522621), where JohnsRowBlue starts a few metres away. The first
        /// and last points share latitude 53.798224, so the closing edge runs due east–west over
        /// 0.000064°, about 4.2 m.
        /// </summary>
        public static List<Position> HighStBlue() {
            return new List<Position>
            {
                new Position(53.798224, -9.523087),
                new Position(53.798058, -9.523056),
                new Position(53.797915, -9.523014),
                new Position(53.797293, -9.522726),
                new Position(53.797042, -9.522651),
                new Position(53.796959, -9.522664),
                new Position(53.796928, -9.522679),
                new Position(53.796917, -9.522621),
                new Position(53.796931, -9.522612),
                new Position(53.797042, -9.522595),
                new Position(53.797176, -9.522380),
                new Position(53.797299, -9.522671),
                new Position(53.797912, -9.522953),
                new Position(53.798004, -9.522983),
                new Position(53.798141, -9.523015),
                new Position(53.798224, -9.523023)
            };
        }

        /// <summary>
        /// Nine corners. The fifth, (53.798040, -9.526259), has exactly the same values as
        /// PeterStreetBlue's third corner, so the two outlines share that point. Changing it in
        /// only one list separates them.
        /// </summary>
        public static List<Position> JohnsRowBlue() {
            return new List<Position>
            {
                new Position(53.796931, -9.522718),
                new Position(53.797238, -9.523914),
                new Position(53.797530, -9.524810),
                new Position(53.798008, -9.526307),
                new Position(53.798040, -9.526259),
                new Position(53.797653, -9.525084),
                new Position(53.797419, -9.524317),
                new Position(53.797224, -9.523653),
                new Position(53.796974, -9.522676)
            };
        }

        /// <summary>
        /// Five corners. The long side from (53.797379, -9.524371) to (53.796644, -9.525052) is
        /// about 93 m. The far end is a short cap: the first two cap points share latitude
        /// 53.796644 and differ by 0.000043° of longitude, about 2.8 m.
        /// </summary>
        public static List<Position> ProspectAveBlue() {
            return new List<Position>
            {
                new Position(53.797379, -9.524371),
                new Position(53.796644, -9.525052),
                new Position(53.796644, -9.525095),
                new Position(53.796666, -9.525106),
                new Position(53.797400, -9.524446)
            };
        }

        /// <summary>
        /// Twenty corners, ten out to the south-west and ten back. The start is about 3.6 m from
        /// ChurchStreetPink's (53.798818, -9.525471). The far pair, (53.798371, -9.527713) and
        /// (53.798316, -9.527670), meets the start of HillSideBlue.
        /// </summary>
        public static List<Position> QuayStreetBlue() {
            return new List<Position>
            {
                new Position(53.798805, -9.525521),
                new Position(53.798748, -9.525854),
                new Position(53.798732, -9.526090),
                new Position(53.798844, -9.526608),
                new Position(53.798857, -9.526723),
                new Position(53.798840, -9.526937),
                new Position(53.798799, -9.527053),
                new Position(53.798561, -9.527407),
                new Position(53.798371, -9.527713),
                new Position(53.798316, -9.527670),
                new Position(53.798333, -9.527621),
                new Position(53.798668, -9.527101),
                new Position(53.798750, -9.526978),
                new Position(53.798777, -9.526889),
                new Position(53.798790, -9.526728),
                new Position(53.798783, -9.526643),
                new Position(53.798677, -9.526216),
                new Position(53.798667, -9.526028),
                new Position(53.798680, -9.525859),
                new Position(53.798746, -9.525460)
            };
        }

        /// <summary>
        /// Fourteen corners, seven out and seven back. They run from the far end of QuayStreetBlue
        /// to the pair (53.798025, -9.526369) and (53.798005, -9.526401), which lies near the
        /// corner that JohnsRowBlue and PeterStreetBlue share.
        /// </summary>
        public static List<Position> HillSideBlue() {
            return new List<Position>
            {
                new Position(53.798338, -9.527633),
                new Position(53.798303, -9.527593),
                new Position(53.798286, -9.527518),
                new Position(53.798295, -9.527120),
                new Position(53.798213, -9.526826),
                new Position(53.798025, -9.526369),
                new Position(53.798005, -9.526401),
                new Position(53.798099, -9.526640),
                new Position(53.798182, -9.526841),
                new Position(53.798266, -9.527131),
                new Position(53.798256, -9.527437),
                new Position(53.798259, -9.527547),
                new Position(53.798272, -9.527610),
                new Position(53.798318, -9.527673)
            };
        }

        /// <summary>
        /// Eight corners. The third corner is shared exactly with JohnsRowBlue. ToberHillBlue's
        /// first point, (53.798047, -9.526256), lies about 0.8 m from it, so three outlines meet at
        /// this spot.
        /// </summary>
        public static List<Position> PeterStreetBlue() {
            return new List<Position>
            {
                new Position(53.798745, -9.525385),
                new Position(53.798645, -9.525500),
                new Position(53.798040, -9.526259),
                new Position(53.798059, -9.526318),
                new Position(53.798625, -9.525605),
                new Position(53.798694, -9.525519),
                new Position(53.798752, -9.525457),
                new Position(53.798763, -9.525406)
            };
        }

        /// <summary>
        /// Eight corners, four out to the south-west and four back. The far pair, (53.796676,
        /// -9.527973) and (53.796698, -9.528027), is about 4.3 m apart.
        /// </summary>
        public static List<Position> ToberHillBlue() {
            return new List<Position>
            {
                new Position(53.798047, -9.526256),
                new Position(53.797744, -9.526675),
                new Position(53.797208, -9.527335),
                new Position(53.796676, -9.527973),
                new Position(53.796698, -9.528027),
                new Position(53.797545, -9.526990),
                new Position(53.797792, -9.526683),
                new Position(53.798060, -9.526321)
            };
        }

        /// <summary>
        /// Unlike the lists around it, this name carries no colour word. It and QuayRoad2 to
        /// QuayRoad4 lie between longitudes -9.545 and -9.551 and join end to end. The third corner
        /// is about 0.7 m from QuayRoad2's first point. The last corner is about 0.6 m from
        /// QuayRoad3's (53.801238, -9.550742).
        /// </summary>
        public static List<Position> QuayRoad1() {
            return new List<Position>
            {
                new Position(53.801255, -9.550815),
                new Position(53.799888, -9.550555),
                new Position(53.799599, -9.550369),
                new Position(53.799615, -9.550313),
                new Position(53.799807, -9.550453),
                new Position(53.799889, -9.550493),
                new Position(53.801240, -9.550750)
            };
        }

        /// <summary>
        /// Five corners. The corners (53.800288, -9.547584) and (53.800354, -9.547598) lie within
        /// about 0.6 m of QuayRoad4's first two. There is no return leg: the closing edge from
        /// (53.800341, -9.547667) back to the first point runs about 197 m (0.000746° by 0.00271°)
        /// and forms one whole side.
        /// </summary>
        public static List<Position> QuayRoad2() {
            return new List<Position>
            {
                new Position(53.799595, -9.550377),
                new Position(53.799532, -9.550340),
                new Position(53.800288, -9.547584),
                new Position(53.800354, -9.547598),
                new Position(53.800341, -9.547667)
            };
        }

        /// <summary>
        /// Eleven corners. They start at the junction near (53.80035, -9.54760) that QuayRoad2 and
        /// QuayRoad4 also touch, and run north-west to (53.801238, -9.550742), where QuayRoad1
        /// ends.
        /// </summary>
        public static List<Position> QuayRoad3() {
            return new List<Position>
            {
                new Position(53.800361, -9.547611),
                new Position(53.800412, -9.547678),
                new Position(53.800412, -9.547678),
                new Position(53.800766, -9.548776),
                new Position(53.801238, -9.550742),
                new Position(53.801200, -9.550737),
                new Position(53.800981, -9.549798),
                new Position(53.800773, -9.548959),
                new Position(53.800501, -9.548052),
                new Position(53.800404, -9.547757),
                new Position(53.800348, -9.547669)
            };
        }

        /// <summary>
        /// Eleven corners running east from the same junction to the end pair (53.800188,
        /// -9.545064) and (53.800226, -9.545059), which are about 4.2 m apart.
        /// </summary>
        public static List<Position> QuayRoad4() {
            return new List<Position>
            {
                new Position(53.800355, -9.547591),
                new Position(53.800290, -9.547575),
                new Position(53.800284, -9.547290),
                new Position(53.800252, -9.547113),
                new Position(53.800174, -9.546939),
                new Position(53.800177, -9.546826),
                new Position(53.800188, -9.545064),
                new Position(53.800226, -9.545059),
                new Position(53.800213, -9.546866),
                new Position(53.800267, -9.546952),
                new Position(53.800334, -9.547129)
            };
        }

        /// <summary>
        /// Twenty-nine corners. The first point is within about 0.7 m of DistelleryRoadBlue's point
        /// g, at (53.799215, -9.517153). The outward leg has sixteen points and the return leg
        /// thirteen, so they are not paired. The far end pair, (53.797254, -9.512394) and
        /// (53.797311, -9.512344), is about 7 m apart.
        /// </summary>
        public static List<Position> AltamontStreetBlue() {
            return new List<Position>
            {
                new Position(53.799209, -9.517157),
                new Position(53.799205, -9.517221),
                new Position(53.799188, -9.517286),
                new Position(53.799210, -9.517586),
                new Position(53.799193, -9.517897),
                new Position(53.799120, -9.517870),
                new Position(53.799136, -9.517597),
                new Position(53.799115, -9.517322),
                new Position(53.799067, -9.517282),
                new Position(53.799050, -9.517226),
                new Position(53.799043, -9.517169),
                new Position(53.799064, -9.517086),
                new Position(53.798921, -9.516611),
                new Position(53.798673, -9.516036),
                new Position(53.798334, -9.515197),
                new Position(53.797254, -9.512394),
                new Position(53.797311, -9.512344),
                new Position(53.797502, -9.512845),
                new Position(53.797958, -9.514054),
                new Position(53.798165, -9.514594),
                new Position(53.798642, -9.515784),
                new Position(53.798797, -9.516169),
                new Position(53.798964, -9.516545),
                new Position(53.798982, -9.516590),
                new Position(53.799125, -9.517062),
                new Position(53.799145, -9.517063),
                new Position(53.799173, -9.517089),
                new Position(53.799186, -9.517108),
                new Position(53.799200, -9.517098)
            };
        }

        /// <summary>
        /// Eighteen corners outlining a wider area rather than a narrow band. The first point
        /// (53.800319, -9.523442) and last point (53.800277, -9.523501) lie about 6 m apart, and
        /// the closing edge between them is part of the boundary.
        /// </summary>
        public static List<Position> LeisureCarParkGreen() {
            return new List<Position>
            {
                new Position(53.800319, -9.523442),
                new Position(53.800540, -9.523849),
                new Position(53.800610, -9.523780),
                new Position(53.800734, -9.524450),
                new Position(53.800692, -9.524906),
                new Position(53.800597, -9.525282),
                new Position(53.800452, -9.525003),
                new Position(53.800109, -9.525137),
                new Position(53.799941, -9.525496),
                new Position(53.799999, -9.525668),
                new Position(53.799910, -9.525834),
                new Position(53.799783, -9.525764),
                new Position(53.799755, -9.525571),
                new Position(53.800071, -9.524949),
                new Position(53.800452, -9.524879),
                new Position(53.800610, -9.524563),
                new Position(53.800524, -9.523999),
                new Position(53.800277, -9.523501)
            };
        }

        /// <summary>
        /// Twenty-six corners. Their irregular outline includes a narrow spur out to (53.799907,
        /// -9.523758) and (53.799941, -9.523715). The closing edge from (53.800357, -9.523179) to
        /// the first point is about 5.2 m.
        /// </summary>
        public static List<Position> JamesStCarParkGreen() {
            return new List<Position>
            {
                new Position(53.800388, -9.523120),
                new Position(53.800255, -9.522750),
                new Position(53.800157, -9.522755),
                new Position(53.800103, -9.522610),
                new Position(53.800135, -9.522556),
                new Position(53.800109, -9.522465),
                new Position(53.799986, -9.522540),
                new Position(53.800071, -9.522841),
                new Position(53.799960, -9.523007),
                new Position(53.799840, -9.523238),
                new Position(53.799669, -9.522835),
                new Position(53.799340, -9.523104),
                new Position(53.799324, -9.523372),
                new Position(53.799504, -9.523388),
                new Position(53.799476, -9.523672),
                new Position(53.799536, -9.523662),
                new Position(53.799688, -9.523549),
                new Position(53.799755, -9.523415),
                new Position(53.799907, -9.523758),
                new Position(53.799941, -9.523715),
                new Position(53.799799, -9.523372),
                new Position(53.799891, -9.523265),
                new Position(53.799973, -9.523109),
                new Position(53.800078, -9.522948),
                new Position(53.800192, -9.522884),
                new Position(53.800357, -9.523179)
            };
        }

        /// <summary>
        /// Nine corners. The closing edge from (53.798795, -9.520443) back to (53.798814,
        /// -9.520266) spans 0.000177° of longitude, about 12 m, and is one side of the area.
        /// </summary>
        public static List<Position> MillStCarParkGreen() {
            return new List<Position>
            {
                new Position(53.798814, -9.520266),
                new Position(53.799241, -9.520094),
                new Position(53.799545, -9.520845),
                new Position(53.799301, -9.521467),
                new Position(53.799143, -9.521290),
                new Position(53.799077, -9.521516),
                new Position(53.798972, -9.521478),
                new Position(53.799175, -9.520620),
                new Position(53.798795, -9.520443)
            };
        }

        /// <summary>
        /// Nine corners. The closing edge from (53.798494, -9.521585) to (53.798506, -9.521467) is
        /// about 7.9 m, almost due east–west.
        /// </summary>
        public static List<Position> HighSttCarParkGreen() {
            return new List<Position>
            {
                new Position(53.798506, -9.521467),
                new Position(53.797720, -9.521006),
                new Position(53.797591, -9.521612),
                new Position(53.797597, -9.521757),
                new Position(53.797638, -9.521789),
                new Position(53.797594, -9.522138),
                new Position(53.797917, -9.522401),
                new Position(53.798148, -9.521419),
                new Position(53.798494, -9.521585)
            };
        }

        /// <summary>
        /// Starts a numbered group of outlines at about latitude 53.72 and longitude -8.995 to
        /// -8.998, well away from the lists above. These points carry full double precision. This
        /// outline has seventeen corners.
        /// </summary>
        public static List<Position> ClaremorrisBluePoly1() {
            return new List<Position>
            {
                new Position(53.722113403311916, -8.997336404126923),
                new Position(53.722027701516545, -8.996730224889557),
                new Position(53.722129273995584, -8.996451275152008),
                new Position(53.72178011757109, -8.996065037053864),
                new Position(53.72161188662262, -8.995866553586762),
                new Position(53.721373822809724, -8.996437864106934),
                new Position(53.721219874159914, -8.996374832195084),
                new Position(53.72123415807897, -8.996521012586395),
                new Position(53.72128177110744, -8.996601478856842),
                new Position(53.72103735698917, -8.996944801610748),
                new Position(53.72117424494141, -8.997236491841118),
                new Position(53.72124690448869, -8.997184440222423),
                new Position(53.72142431228927, -8.997604457390349),
                new Position(53.72138270063024, -8.997262727198045),
                new Position(53.72139505022105, -8.99697464118604),
                new Position(53.721672989450575, -8.99671279053096),
                new Position(53.721927715867885, -8.996609525483887)
            };
        }

        /// <summary>
        /// Twelve corners in the same area as ClaremorrisBluePoly1, a little to the south, between
        /// latitudes 53.7188 and 53.7196.
        /// </summary>
        public static List<Position> ClaremorrisBluePoly2() {
            return new List<Position>
            {
                new Position(53.71954530199873, -8.99790613015388),
                new Position(53.719411979878466, -8.997857850391611),
                new Position(53.719215517457, -8.997787526224002),
                new Position(53.718946043524085, -8.997717202056393),
                new Position(53.71888959910592, -8.997522909540876),
                new Position(53.71879575637309, -8.99720942636226),
                new Position(53.71879853396226, -8.99680776556228),
                new Position(53.719362777560626, -8.997313361961588),
                new Position(53.71941832856039, -8.997165840465769),
                new Position(53.71948419607938, -8.996998202402338),
                new Position(53.719511971508304, -8.996835928756937),
                new Position(53.71954847632978, -8.996768873531565)
            };
        }

        /// <summary>
        /// Six corners. The first and last share latitude 53.723565346431506, so the closing edge
        /// runs due east–west over 0.000172° of longitude, about 11 m at this latitude.
        /// </summary>
        public static List<Position> ClaremorrisRedPoly1() {
            return new List<Position>
            {
                new Position(53.723565346431506, -8.996564301019294),
                new Position(53.720676881987906, -8.99818435526429),
                new Position(53.721254590748174, -8.995083721643073),
                new Position(53.7211149256214, -8.995019348626716),
                new Position(53.72052451791547, -8.998474033837898),
                new Position(53.723565346431506, -8.996735962396247)
            };
        }

        /// <summary>
        /// Six corners. The closing edge from the last point back to the first spans about
        /// 0.000016° of latitude and 0.000113° of longitude, roughly 7.6 m.
        /// </summary>
        public static List<Position> ClaremorrisRedPoly2() {
            return new List<Position>
            {
                new Position(53.721140319315325, -8.999450357919319),
                new Position(53.72031501641453, -8.998699339395149),
                new Position(53.7205372149426, -8.998538406854255),
                new Position(53.72046103272237, -8.998313101297004),
                new Position(53.719991239314965, -8.998559864526374),
                new Position(53.721124448258436, -8.999563010697944)
            };
        }

        /// <summary>
        /// Seventeen corners. Two consecutive points share latitude 53.72005501940164, which makes
        /// an east–west edge of 0.000123° of longitude, about 8 m.
        /// </summary>
        public static List<Position> ClaremorrisRedPoly3() {
            return new List<Position>
            {
                new Position(53.72073113831093, -8.997265392326723),
                new Position(53.71968045119568, -8.996712857269655),
                new Position(53.719594744442304, -8.997300261043916),
                new Position(53.71959791876958, -8.997898393654237),
                new Position(53.72005501940164, -8.99806469061316),
                new Position(53.72005501940164, -8.998188072227846),
                new Position(53.719626487704616, -8.998043232941042),
                new Position(53.71971695587094, -8.998726525687585),
                new Position(53.71968283193632, -8.99874094256104),
                new Position(53.71961696472842, -8.998294019483934),
                new Position(53.7195566524958, -8.997890347027193),
                new Position(53.719498720927724, -8.99731702485026),
                new Position(53.71958998295082, -8.996749067091356),
                new Position(53.719566076287855, -8.996576148428927),
                new Position(53.71987864739398, -8.99662853532375),
                new Position(53.72018000699082, -8.99680841096581),
                new Position(53.72075732579652, -8.997093060397516)
            };
        }

        /// <summary>
        /// Nineteen corners. The outline crosses longitude -9.0, reaching its western end at
        /// (53.720029625052405, -9.001438909553896). Longitudes keep their minus sign on both sides
        /// of that line.
        /// </summary>
        public static List<Position> ClaremorrisRedPoly4() {
            return new List<Position>
            {
                new Position(53.71977250640291, -8.998960548424135),
                new Position(53.71917890549259, -8.999298506760011),
                new Position(53.719250328505424, -8.99958282091559),
                new Position(53.71933444878719, -8.999893957161317),
                new Position(53.719540780841236, -9.000484043144594),
                new Position(53.719762983459795, -9.000961476349245),
                new Position(53.720029625052405, -9.001438909553896),
                new Position(53.72007406515354, -9.001277977013002),
                new Position(53.71981456604264, -9.000836753630052),
                new Position(53.71957411130889, -9.000336521648775),
                new Position(53.7193907934101, -8.999804103159319),
                new Position(53.71923921826692, -8.999260955833803),
                new Position(53.71885829402974, -8.999464803718935),
                new Position(53.71727245229477, -9.000382119202028),
                new Position(53.71713277394368, -9.000532322906862),
                new Position(53.71711372685987, -9.000403576874147),
                new Position(53.71738673423699, -9.000038796448122),
                new Position(53.717989883788135, -8.999674016022096),
                new Position(53.719754840155616, -8.998729878448854)
            };
        }

        /// <summary>
        /// Starts the Ballinrobe group, at about latitude 53.62 and longitude -9.219 to -9.224.
        /// This outline has six corners.
        /// </summary>
        public static List<Position> BallinrobeBluePoly1() {
            return new List<Position>
            {
                new Position(53.62272839084055, -9.221613150563778),
                new Position(53.622683847942156, -9.22104988667065),
                new Position(53.62217478290752, -9.221189361539425),
                new Position(53.62216523787947, -9.221023064580502),
                new Position(53.6220825142127, -9.221033793416561),
                new Position(53.62211433102682, -9.22179017635876)
            };
        }

        /// <summary>
        /// Fifteen corners in the same area, between latitudes 53.6244 and 53.6253.
        /// </summary>
        public static List<Position> BallinrobeBluePoly2() {
            return new List<Position>
            {
                new Position(53.62493416558776, -9.222384999998425),
                new Position(53.62482758628709, -9.221837829359387),
                new Position(53.625069377746044, -9.221615206011151),
                new Position(53.625099601581006, -9.221684943445538),
                new Position(53.62527776269467, -9.221548150785779),
                new Position(53.62519186368019, -9.22127992988429),
                new Position(53.62488485281047, -9.221550832994794),
                new Position(53.624751230801714, -9.221735905416821),
                new Position(53.62443785371694, -9.222119461305951),
                new Position(53.62453329876076, -9.222610305555676),
                new Position(53.62439490337681, -9.222768555887555),
                new Position(53.62442353694176, -9.222942899473523),
                new Position(53.6246335158245, -9.222849022158002),
                new Position(53.62466016079742, -9.222724969991063),
                new Position(53.624766342835876, -9.222563366897916)
            };
        }

        /// <summary>
        /// Sixteen corners. The first two, (53.62540023699326, -9.220405973290035) and
        /// (53.62542091629952, -9.220465652440616), form a short end about 4.5 m across. The
        /// remaining corners run south-west and back.
        /// </summary>
        public static List<Position> BallinrobeRedPoly1() {
            return new List<Position>
            {
                new Position(53.62540023699326, -9.220405973290035),
                new Position(53.62542091629952, -9.220465652440616),
                new Position(53.625244346512375, -9.220756001566478),
                new Position(53.625050277966196, -9.221089936588832),
                new Position(53.62468122712121, -9.22175780663354),
                new Position(53.624200819893474, -9.222205735539028),
                new Position(53.62391925417524, -9.222463227604457),
                new Position(53.622987051444, -9.222795821522304),
                new Position(53.622097287295425, -9.22312841544015),
                new Position(53.621021960904436, -9.22350105167472),
                new Position(53.620439694341044, -9.22201510788047),
                new Position(53.620544693823156, -9.221918548355934),
                new Position(53.62105079571123, -9.22326511269067),
                new Position(53.623333746520046, -9.22253023512521),
                new Position(53.62389772901177, -9.222315682256319),
                new Position(53.62459331359215, -9.221760476916396)
            };
        }

        /// <summary>
        /// Eleven corners. The first point, (53.62399441679097, -9.22216741303372), and the last
        /// point, (53.62393739761742, -9.222199264265772), are about 6.7 m apart.
        /// </summary>
        public static List<Position> BallinrobeRedPoly2() {
            return new List<Position>
            {
                new Position(53.62399441679097, -9.22216741303372),
                new Position(53.62340900964965, -9.218943397797819),
                new Position(53.623329470009324, -9.218964855469938),
                new Position(53.62346627809787, -9.219807069100614),
                new Position(53.62026389805777, -9.220525901116606),
                new Position(53.62040071608298, -9.221598784722563),
                new Position(53.620524011016556, -9.221582691468473),
                new Position(53.620420204661016, -9.220716337956663),
                new Position(53.622156441757724, -9.22024561027455),
                new Position(53.62350495414138, -9.219945873417135),
                new Position(53.62393739761742, -9.222199264265772)
            };
        }

        /// <summary>
        /// Twelve corners near the southern edge of the Ballinrobe group, between latitudes 53.6191
        /// and 53.6202.
        /// </summary>
        public static List<Position> BallinrobeRedPoly3() {
            return new List<Position>
            {
                new Position(53.61918926440355, -9.22231628381774),
                new Position(53.619163809190255, -9.219752091999503),
                new Position(53.61953449921784, -9.22007395708129),
                new Position(53.61970711556615, -9.22033144914672),
                new Position(53.61984791271004, -9.220610398884268),
                new Position(53.62012473284395, -9.220470924015494),
                new Position(53.620127914674036, -9.22033144914672),
                new Position(53.61986064011236, -9.22032608472869),
                new Position(53.61959336385832, -9.219939846630545),
                new Position(53.619119262530084, -9.21955897295043),
                new Position(53.619117671577065, -9.22094567501113),
                new Position(53.619131194675845, -9.222306896086188)
            };
        }

        /// <summary>
        /// Four corners, the fewest of the Ballinrobe lists. The long side from
        /// (53.620226551287125, -9.221254129047843) to (53.62003564150473, -9.220760602589102)
        /// spans 0.000191° of latitude and 0.000494° of longitude, about 39 m.
        /// </summary>
        public static List<Position> BallinrobeRedPoly4() {
            return new List<Position>
            {
                new Position(53.620226551287125, -9.221254129047843),
                new Position(53.62003564150473, -9.220760602589102),
                new Position(53.61996564103483, -9.2208142467694),
                new Position(53.62017564209623, -9.221283633347007)
            };
        }
    }
}

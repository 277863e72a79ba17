/*
 * Turns a route into ordered map points and adds them to the map as one styled layer, with
 * distinct start, stop and end features and completed variants of each. An optional survey start
 * location becomes a leading start point. If it sits on the last stop's coordinates, it is not
 * added, and the last point is drawn as a combined start-end feature instead. The points are
 * returned in the same order as the features.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Courier.Models;
using Courier.Services.Interfaces;
using Courier.Services.Map;
using Courier.Services.Map.Feature;
using Courier.Services.Map.Feature.Interfaces;
using Courier.Services.Map.Interfaces;

namespace Courier.Services
{
    public class RoutePreparationMapUpdater : IRoutePreparationMapUpdater
    {
        public List<Point> Update(IMapService mapService, Route route)
        {
            var hasStartLocation = route.SurveyStartLocation != null;
            var startPoint = hasStartLocation ? CreateStartPoint(route) : ((Point point, bool completion)?)null;

            var points = route.Items.Where(item => item is Stop)
                              .Cast<Stop>()
                              .Select(CreatePoint)
                              .ToList();

            // Start and end are combined only when the coordinates exactly equal the last stop's.
            // With no stops, the start stands alone.
            var hasCombinedStartEnd = hasStartLocation && points.Any() && startPoint.Value.point.Coordinates.Equals(points.Last().point.Coordinates);
            var resultPoints = hasStartLocation && !hasCombinedStartEnd
                ? points.Prepend(startPoint.Value)
                        .ToList()
                : points;

            var features = resultPoints.Select((tuple, index) =>
                                        {
                                            var (p, c) = tuple;
                                            // The start check runs before the last-index check, so
                                            // a lone start point still gets a start feature rather
                                            // than an end feature.
                                            if (hasStartLocation && !hasCombinedStartEnd && index == 0)
                                                return c ? (IStyledFeature)new CompletedStartFeature(p) : new StartFeature(p);

                                            // Without a start location, a single stop is both
                                            // first and last and is drawn as an end feature.
                                            if (index == resultPoints.Count - 1)
                                            {
                                                if (hasCombinedStartEnd)
                                                    return new CombinedStartEndFeature(p, GetCombinedStartEndType(startPoint.Value.completion, c));

                                                return c ? (IStyledFeature)new CompletedEndFeature(p) : new EndFeature(p);
                                            }

                                            return c ? (IStyledFeature)new CompletedStopFeature(p) : new StopFeature(p);
                                        });

            mapService.AddLayer(new DynamicStyleLayer(features));

            return resultPoints.Select(pointWithCompletion => pointWithCompletion.Item1).ToList();
        }

        private static (Point point, bool completion) CreateStartPoint(Route route)
        {
            // The start counts as completed once the route has left NotStarted or any item is
            // completed.
            return CreatePoint(route.SurveyStartLocation.Location.Coordinates, route.RouteDescription.Status != RouteStatus.NotStarted || route.Items.Any(stop => stop.Completed));
        }

        private static (Point point, bool completion) CreatePoint(Stop stop)
        {
            return CreatePoint(stop.Location.Coordinates, stop.Completed);
        }

        private static CombinedStartEndType GetCombinedStartEndType(bool startCompleted, bool endCompleted)
        {
            // A completed end outranks a completed start.
            if (endCompleted)
                return CombinedStartEndType.EndCompleted;

            return startCompleted ? CombinedStartEndType.StartCompleted : CombinedStartEndType.Default;
        }

        private static (Point point, bool completion) CreatePoint(Coordinates coordinates, bool completed)
        {
            return (new Point(coordinates), completed);
        }
    }
}

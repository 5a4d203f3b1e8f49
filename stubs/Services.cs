// Stand-in for Unity Gaming Services as RelayManager calls them: initialisation, anonymous sign-in
// and Relay. Allocations and their join codes live in this process: a code it made joins, any other
// is refused with the service's exception.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Unity.Services.Relay.Models;

namespace Unity.Services.Core
{
    public static class UnityServices
    {
        /// <summary>
        /// Completes at once without initializing anything, unlike Unity Services, which sets up
        /// its packages and can fail.
        /// </summary>
        public static Task InitializeAsync() => Task.CompletedTask;
    }
}

namespace Unity.Services.Authentication
{
    public interface IAuthenticationService
    {
        bool IsSignedIn { get; }
        Task SignInAnonymouslyAsync();
    }

    public static class AuthenticationService
    {
        private sealed class Anonymous : IAuthenticationService
        {
            public bool IsSignedIn { get; private set; }
            public Task SignInAnonymouslyAsync()
            {
                // Sign-in here always succeeds and only sets the flag, with no player id or token.
                this.IsSignedIn = true;
                return Task.CompletedTask;
            }
        }

        public static IAuthenticationService Instance { get; } = new Anonymous();
    }
}

namespace Unity.Services.Relay.Models
{
    public class Allocation
    {
        public Guid AllocationId { get; internal set; }
    }

    public class JoinAllocation
    {
        public Guid AllocationId { get; internal set; }
    }
}

namespace Unity.Services.Relay
{
    public class RelayServiceException : Exception
    {
        public RelayServiceException(string message) : base(message) { }
    }

    public interface IRelayService
    {
        Task<Allocation> CreateAllocationAsync(int maxConnections);
        Task<string> GetJoinCodeAsync(Guid allocationId);
        Task<JoinAllocation> JoinAllocationAsync(string joinCode);
    }

    public static class RelayService
    {
        private sealed class LocalRelay : IRelayService
        {
            internal readonly Dictionary<string, Guid> codes = new Dictionary<string, Guid>();
            internal readonly HashSet<Guid> allocations = new HashSet<Guid>();
            private readonly Random random = new Random();

            public Task<Allocation> CreateAllocationAsync(int maxConnections)
            {
                // maxConnections is ignored, so no count is refused, whereas Relay refuses a count
                // above its limit.
                var id = Guid.NewGuid();
                this.allocations.Add(id);
                return Task.FromResult(new Allocation { AllocationId = id });
            }

            public Task<string> GetJoinCodeAsync(Guid allocationId)
            {
                if (!this.allocations.Contains(allocationId)) throw new RelayServiceException("Allocation not found");
                const string letters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
                var code = new char[6];
                for (int i = 0; i < code.Length; i++) code[i] = letters[this.random.Next(letters.Length)];
                var text = new string(code);
                this.codes[text] = allocationId;
                return Task.FromResult(text);
            }

            public Task<JoinAllocation> JoinAllocationAsync(string joinCode)
            {
                if (joinCode == null || !this.codes.TryGetValue(joinCode.Trim().ToUpperInvariant(), out var id))
                    throw new RelayServiceException("Join code not found");
                return Task.FromResult(new JoinAllocation { AllocationId = id });
            }
        }

        private static LocalRelay relay = new LocalRelay();

        public static IRelayService Instance => relay;

        internal static void ResetAll() => relay = new LocalRelay();
    }
}
